/*
 * Checks for and writes two native DLLs by comparing against, or copying, bytes embedded in this
 * assembly's resources. Both public methods map a DllType to a file name through FullDllName, join
 * it to the directory, and fetch the embedded bytes under the shared resource name. IsDllInstalled
 * reports presence and byte-for-byte equality, while InstallDll overwrites the file with those
 * bytes.
 */
using DraviRel.Telio.Utilities;
using DraviRel.Telio.Common;
using System;
using System.IO;
using System.Linq;

namespace DraviRel.Telio
{
    public class TelioDllInstaller : ITelioDllInstaller
    {
        private const string ResourceNameInAssembly = "DraviRel.Telio.x64";

        public (bool isInstalled, bool isVersionUpToDate) IsDllInstalled(string directoryName, DllType dllType)
        {
            try
            {
                var dllName = FullDllName(dllType);

                string fullDllFileName = GetFullDllFileName(directoryName, dllName);
                var fileFromDirectory = new FileInfo(fullDllFileName);

                // The embedded copy is loaded before the existence check, so a failure to read the
                // resource lands in the catch and reports not installed.
                byte[] fileBytesFromResource = ResourceExtractor.GetDllBytes(typeof(TelioDllInstaller).Assembly, dllName, ResourceNameInAssembly);

                if (fileFromDirectory.Exists == false)
                {
                    return (false, false);
                }

                // Up to date means an exact byte match; any difference in length or content yields
                // (true, false).
                bool areEqual = File.ReadAllBytes(fileFromDirectory.FullName).SequenceEqual(fileBytesFromResource);

                return (true, areEqual);
            }
            catch (Exception)
            {
                return (false,false);
            }
        }

        private static string GetFullDllFileName(string directoryName, string dllName)
        {
            // Plain concatenation with a backslash, e.g. C:\App and telio.dll give
            // C:\App\telio.dll.
            return directoryName + @"\" + dllName;
        }

        public Results.Result<bool> InstallDll(string dirName, DllType dllType)
        {
            try
            {
                var dllName = FullDllName(dllType);

                string filePath = GetFullDllFileName(dirName, dllName);

                byte[] fileBytes = ResourceExtractor.GetDllBytes(typeof(TelioDllInstaller).Assembly, dllName, ResourceNameInAssembly);

                File.WriteAllBytes(filePath, fileBytes);
                return Results.ResultExtensions.OkResult<bool>(true);
            }
            catch (Exception e)
            {
                return Results.Result<bool>.Error(e.Message,
                    Results.ErrorCode.WriteError);
            }
        }

        public string FullDllName(DllType dllType)
        {
            switch (dllType)
            {
                case DllType.WinTun:
                    return @"wintun.dll";
                case DllType.Telio:
                    return @"telio.dll";
                default:
                    // Any other enum value throws; the callers turn this into (false, false) or a
                    // WriteError result.
                    throw new ArgumentOutOfRangeException(nameof(dllType));
            }
        }
    }
}
