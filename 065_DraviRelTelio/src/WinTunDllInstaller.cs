/*
 * Writes a wintun.dll image, embedded in this assembly as a manifest resource, into a given
 * directory, and checks whether a copy already there matches it byte for byte. Both operations
 * load the full resource through the same buffered read. Install turns any exception into an error
 * result, while the check reports any exception as not installed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using DraviRel.Telio.Results;

namespace DraviRel.Telio
{
    public class WinTunDllInstaller: IWinTunDllInstaller
    {
        private static byte[] ReadFully(Stream input)
        {
            // Copies in 16 KB chunks until Read returns 0. The 500,000-byte capacity only presizes
            // the stream, which grows if the resource is larger.
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream(500_000))
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        public byte[] GetWinTunDllBytes()
        {
            var assembly = typeof(WinTunDllInstaller).Assembly;
            var resStream = assembly.GetManifestResourceStream("DraviRel.Telio.x64.wintun.dll");
            // The assert runs only in debug builds. A missing resource would otherwise make
            // ReadFully throw on the null stream.
            Debug.Assert(resStream != null, nameof(resStream) + " != null");
            return ReadFully(resStream);
        }

        public (bool dllExists, bool upToDate) IsWinTunInstalled(string directoryName)
        {
            // Check that wintun.dll exists and is exactly the same as the embedded one.
            try
            {
                var dllPath = new FileInfo(WinTunFileName(directoryName));
                var referenceDllBytes = GetWinTunDllBytes();

                if (!dllPath.Exists)
                {
                    return (false, false);
                }
                var fileBytes = File.ReadAllBytes(dllPath.FullName);
                var upToDate = fileBytes.SequenceEqual(referenceDllBytes);
                return (true, upToDate);
            }
            catch (Exception)
            {
                // Any failure, such as an unreadable file or a missing resource, is reported as
                // absent.
                return (false, false);
            }
        }

        private static string WinTunFileName(string directoryName)
        {
            // Joins the directory and file name with a Windows backslash separator.
            return directoryName + "\\wintun.dll";
        }

        public Result<bool> InstallWinTun(string dirName)
        {
            try
            {

                var windll = WinTunFileName(dirName);
                var dllBytes = GetWinTunDllBytes();
                // Replaces any existing file at this path.
                File.WriteAllBytes(windll, dllBytes);

                return true.OkResult();
            }
            catch (Exception ex)
            {
                return Result<bool>.Error(ex.Message, ErrorCode.DllLoad);
            }
        }

    }
}
