/*
 * Resolves a kernel driver service's name to its file and version. A WMI query on
 * Win32_SystemDriver gives the service's image path, ToFilePath turns it into an absolute path,
 * and FileVersionInfo reads the version from that file. Each call queries WMI again, with nothing
 * cached.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;

namespace Liberation.OS.Drivers
{
    /// <summary>
    /// Finds a driver service through WMI (Win32_SystemDriver) and reads the version of the file
    /// its image path names.
    /// </summary>
    public class DriverLookup : IDriverLookup
    {
        public DriverInfo? GetDriverInfo(string driverName)
        {
            // Single quotes in the name are escaped with a backslash so they stay inside the WQL
            // string literal.
            using var searcher = new ManagementObjectSearcher(
                "SELECT PathName FROM Win32_SystemDriver WHERE Name = '" + driverName.Replace("'", "\\'") + "'");
            using var results = searcher.Get();
            // The first instance with a non-empty PathName wins; the result is null when no driver
            // has that name or none reports a path.
            var imagePath = results.Cast<ManagementBaseObject>()
                .Select(item => item["PathName"]?.ToString())
                .FirstOrDefault(value => !string.IsNullOrEmpty(value));
            if (imagePath is null)
            {
                return null;
            }

            var filePath = ToFilePath(imagePath);
            // A missing file gives the resolved path with a null version, not a null result.
            if (!File.Exists(filePath))
            {
                return new DriverInfo(filePath, null);
            }

            var versionInfo = FileVersionInfo.GetVersionInfo(filePath);
            return new DriverInfo(filePath, new Version(versionInfo.FileMajorPart, versionInfo.FileMinorPart,
                versionInfo.FileBuildPart, versionInfo.FilePrivatePart));
        }

        /// <summary>
        /// Image paths come as "\??\C:\...", "\SystemRoot\..." or relative to the Windows folder
        /// ("System32\drivers\..."); all become plain absolute paths.
        /// </summary>
        private static string ToFilePath(string imagePath)
        {
            var windows = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            if (imagePath.StartsWith(@"\??\", StringComparison.Ordinal))
            {
                // "\??\C:\x.sys" becomes "C:\x.sys".
                return imagePath.Substring(4);
            }

            // This test must come before IsPathRooted: on Windows, a path starting with "\" counts
            // as rooted, so "\SystemRoot\System32\drivers\x.sys" would come back unchanged instead
            // of under the Windows folder.
            if (imagePath.StartsWith(@"\SystemRoot\", StringComparison.OrdinalIgnoreCase))
            {
                return Path.Combine(windows, imagePath.Substring(@"\SystemRoot\".Length));
            }

            return Path.IsPathRooted(imagePath) ? imagePath : Path.Combine(windows, imagePath);
        }
    }
}
