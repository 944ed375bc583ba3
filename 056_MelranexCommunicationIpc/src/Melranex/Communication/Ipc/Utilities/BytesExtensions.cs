using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Melranex.Communication.Ipc.Utilities
{
    internal static class BytesExtensions
    {
        public static byte[] CompressBytes(this byte[] input, CompressionLevel level)
        {
            using var output = new MemoryStream();
            using (var gzip = new GZipStream(output, level))
            {
                gzip.Write(input, 0, input.Length);
            }
            return output.ToArray();
        }

        public static byte[] DecompressBytes(this byte[] input)
        {
            using var gzip = new GZipStream(new MemoryStream(input), CompressionMode.Decompress);
            using var output = new MemoryStream();
            gzip.CopyTo(output);
            return output.ToArray();
        }

        public static string BytesToUtf8String(this byte[] bytes) => Encoding.UTF8.GetString(bytes);

        /// <summary>
        /// Printable form of a payload for the log.
        /// </summary>
        public static string Encode(this byte[] bytes) => Convert.ToBase64String(bytes);
    }
}
