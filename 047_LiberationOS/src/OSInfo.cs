using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Liberation.OS
{
    /// <summary>
    /// Facts about the running Windows, read from the registry; a value that can't be read comes
    /// back as an empty string (or false).
    /// </summary>
    public class OSInfo
    {
        private const string CurrentVersionKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

        public static string GetFriendlyOSName() => ReadLocalMachine(CurrentVersionKey, "ProductName");

        public static string GetOSEdition() => ReadLocalMachine(CurrentVersionKey, "EditionID");

        /// <summary>
        /// The .NET Framework 4.x release installed on the machine, with the runtime this process uses.
        /// </summary>
        public static string GetInstalledNETVersion() =>
            $"{ReadLocalMachine(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full", "Version")} ({RuntimeInformation.FrameworkDescription})";

        /// <summary>
        /// Build, display version and architectures, e.g. "22631.2861 23H2 X64 (process X64)".
        /// </summary>
        public static string GetFriendlySystemIdentification() =>
            $"{ReadLocalMachine(CurrentVersionKey, "CurrentBuild")}.{ReadLocalMachine(CurrentVersionKey, "UBR")} " +
            $"{ReadLocalMachine(CurrentVersionKey, "DisplayVersion")} {RuntimeInformation.OSArchitecture} (process {RuntimeInformation.ProcessArchitecture})";

        public static bool IsSecureBootEnabled() =>
            ReadLocalMachine(@"SYSTEM\CurrentControlSet\Control\SecureBoot\State", "UEFISecureBootEnabled") == "1";

        /// <summary>
        /// The id Windows keeps for this installation; it changes only with a reinstall.
        /// </summary>
        public static string GetMachineGUID() => ReadLocalMachine(@"SOFTWARE\Microsoft\Cryptography", "MachineGuid");

        /// <summary>
        /// Reads the 64-bit view, so a 32-bit process sees the same values as the OS.
        /// </summary>
        private static string ReadLocalMachine(string path, string name)
        {
            try
            {
                using var root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                using var key = root.OpenSubKey(path, false);
                return key?.GetValue(name)?.ToString() ?? string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
