/*
 * Static helpers for querying Windows: the double-click interval from user32, OS version checks
 * from Environment.OSVersion, and the release id from the registry.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.SystemHelpers
{
    public static class SystemInformation
    {
        private static readonly ILog _log = LogProvider.GetCurrentClassLogger();

        /// <summary>
        /// Get windows system double click (mouse) interval in milliseconds,
        /// which is installed on machine
        /// </summary>
        public static int GetDoubleClickIntervalMilliseconds()
        {
            return (int)GetDoubleClickTime();
        }

        [DllImport("user32.dll")]
        private static extern uint GetDoubleClickTime();

        public static bool IsWindows10OrHigher =>
            System.Environment.OSVersion.Version.Major >= 10;
        /// <summary>
        /// True only when the major version is at most 6 and the minor version is at most 3, so 6.3
        /// gives true and 10.0 gives false.
        /// </summary>
        public static bool IsWindows8Point1OrLower =>
            System.Environment.OSVersion.Version.Major <= 6 && System.Environment.OSVersion.Version.Minor <= 3;
        public static bool IsOsWindows1809OrPreviousRelease()
        {
            try
            {
                _log.Info("Checking OS release id...");
                // If the value is missing, the default is returned and fails parsing. If the key
                // is missing, GetValue returns null, ToString throws, and the catch returns false.
                string releaseId = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "ReleaseId", "").ToString();
                _log.Info("OS release id " + releaseId);

                if (int.TryParse(releaseId, out var currentReleaseId))
                {
                    // The comparison is numeric: "1803" gives true and "2009" gives false, and a
                    // non-numeric id falls through to false.
                    return currentReleaseId <= 1809;
                }
                return false;
            }
            catch (Exception e)
            {
                _log.Error("Failed to check OS release id", e);
                return false;
            }
        }
    }
}
