/*
 * Gathers the paths of recent log files for the diagnostics archive. Files concatenates the setup
 * API device log (if present), the newest few files per pattern in the app, service, updater and
 * temp folders, and, for the per-prefix lookups, the newest files of each log series found by
 * LogFormat. Missing folders contribute nothing. A final Distinct drops paths reached by more than
 * one lookup, as when both temp folders are the same.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Liberation.Diagnostics.Diagnostics
{
    public class LogFiles : IDiagnosticsFiles
    {
        /// <summary>
        /// Captures the part of a file name before the last '-dddd-dd-dd' digit group; for
        /// 'service-1234-56-78.log' the capture is 'service'. The leading ^ allows at most one
        /// match per name.
        /// </summary>
        private static readonly Regex LogFormat = new Regex(@"^(.*)-\d{4}-\d{2}-\d{2}");
        private static string nwlFilePattern = "*.nwl";
        private static string logFilePattern = "*.log";
        private readonly string _appLogsFolder;
        private readonly string _serviceLogsFolder;
        private readonly string _userTempFolder;
        private readonly string _systemTempFolder;
        private readonly string _updaterLogsFolder;

        public LogFiles(
            string appLogsFolder,
            string serviceLogsFolder,
            string userTempFolder,
            string systemTempFolder,
            string updaterLogsFolder)
        {
            _appLogsFolder = appLogsFolder;
            _serviceLogsFolder = serviceLogsFolder;
            _userTempFolder = userTempFolder;
            _systemTempFolder = systemTempFolder;
            _updaterLogsFolder = updaterLogsFolder;
        }

        public async Task<IEnumerable<string>> Files()
        {
            return FindSetupApiDevLog()
                .Concat(FindLogs(_appLogsFolder, 3, nwlFilePattern))
                .Concat(IncludePatternsPerType(_appLogsFolder, 3, logFilePattern))
                .Concat(IncludePatternsPerType(_serviceLogsFolder, 3, nwlFilePattern))
                .Concat(IncludePatternsPerType(_serviceLogsFolder, 3, logFilePattern))
                .Concat(IncludePatternsPerType(_updaterLogsFolder, 3, logFilePattern))
                .Concat(FindLogs(_userTempFolder, 4, "MSI*.LOG"))
                .Concat(FindLogs(_userTempFolder, 3, "Setup Log*.txt"))
                .Concat(FindLogs(_systemTempFolder, 4, "MSI*.LOG"))
                .Concat(FindLogs(_systemTempFolder, 3, "Setup Log*.txt"))
                .Distinct();
        }

        /// <summary>
        /// Groups the files by the prefix that LogFormat extracts and keeps the newest
        /// countPerPattern files of each group, so every log series in a folder contributes. The
        /// prefix becomes a wildcard pattern, so a group also picks up any file whose name merely
        /// starts with that prefix.
        /// </summary>
        private static IEnumerable<string> IncludePatternsPerType(string folder, int countPerPattern, string pattern)
        {
            var prefixes = GetLogPattern(folder, pattern).Distinct();
            foreach (var prefix in prefixes)
            {
                foreach (var fileWithPattern in FindLogs(folder, countPerPattern, prefix + pattern))
                {
                    yield return fileWithPattern;
                }
            }
        }

        private static IEnumerable<string> GetLogPattern(string folder, string pattern)
        {
            foreach (var fileName in FindLogsFileInfo(folder, pattern).Select(x => x.Name))
            {
                var matchCollection = LogFormat.Matches(fileName);
                // Names without the digit pattern produce no prefix, so IncludePatternsPerType
                // never returns them.
                if (matchCollection.Count == 1)
                {
                    yield return matchCollection[0].Groups[1].Value;
                }
            }
        }

        private static IEnumerable<string> FindSetupApiDevLog()
        {
            var setupApiDevLogPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows), @"inf\setupapi.dev.log");
            if (File.Exists(setupApiDevLogPath))
            {
                yield return setupApiDevLogPath;
            }
        }

        /// <summary>
        /// The third argument is a wildcard pattern such as 'MSI*.LOG'. Files are ordered newest
        /// first by last write time, and at most filesCount of them are kept.
        /// </summary>
        private static IEnumerable<string> FindLogs(string folder, int filesCount, string extension)
        {
            return FindLogsFileInfo(folder, extension)
                .OrderByDescending(f => f.LastWriteTime)
                .Take(filesCount)
                .Select(x => x.FullName);
        }

        private static IEnumerable<FileInfo> FindLogsFileInfo(string folder, string pattern)
        {
            if (!Directory.Exists(folder))
            {
                yield break;
            }

            foreach (var file in Directory.EnumerateFiles(folder, pattern))
            {
                if (!TestFile(file, out var fi))
                {
                    continue;
                }

                yield return fi;
            }
        }

        /// <summary>
        /// Wraps FileInfo construction so that a path rejected with an exception is skipped instead
        /// of stopping the whole listing.
        /// </summary>
        private static bool TestFile(string filePath, out FileInfo fileInfo)
        {
            try
            {
                fileInfo = new FileInfo(filePath);
                return true;
            }
            catch
            {
                fileInfo = null;
                return false;
            }
        }
    }
}
