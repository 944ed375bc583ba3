/*
 * Reads a DLL embedded as a manifest resource of an assembly into a byte array.
 */
using System.IO;

namespace DraviRel.Telio.Utilities
{
    internal static class ResourceExtractor
    {
        private static byte[] ReadFully(Stream input)
        {
            // Copies in 16 KB chunks into a stream preallocated at 500,000 bytes; Read returning 0
            // ends the loop, and ToArray returns only the bytes written.
            var buffer = new byte[16384];
            using (MemoryStream ms = new MemoryStream(500_000))
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    ms.Write(buffer, 0, read);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Looks up resourceNameInAssembly, a dot, then dllName, and disposes the stream after
        /// copying.
        /// </summary>
        public static byte[] GetDllBytes(System.Reflection.Assembly assembly, string dllName, string resourceNameInAssembly)
        {
            // The resource name is "DraviRel.Telio.x64." plus dllName, e.g.
            // "DraviRel.Telio.x64.a.dll"; an unknown name yields a null stream.
            using (var stream = assembly.GetManifestResourceStream(resourceNameInAssembly + "." + dllName))
            {
                return ReadFully(stream);
            }
        }
    }
}
