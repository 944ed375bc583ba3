/*
 * Helps clean up setup executables: one method lists every .exe under a folder except the newest,
 * and the other deletes a single file. Both catch failures, log them and return quietly instead of
 * throwing to the caller.
 */
using UpdaterWindowsService.Interfaces.Internals.IO;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;

namespace UpdaterWindowsService.Internals.IO
{
    public class FileIO : IFileIO
    {
        private const string ExeFileSearchPattern = "*.exe";
        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        /// <summary>
        /// Returns an empty sequence when the folder is missing or cannot be listed, so callers can
        /// iterate the result without a null check.
        /// </summary>
        public IEnumerable<string> GetOldSetupFiles(string path)
        {
            try
            {
                var directoryInfo = new DirectoryInfo(path);
                if (!directoryInfo.Exists)
                {
                    return Enumerable.Empty<string>();
                }

                // Searches subfolders too, keeps back the newest file by creation time and returns
                // the rest. With a.exe, b.exe and c.exe created in that order, c.exe is skipped
                // and b.exe then a.exe are returned. The ordering and skipping run when the caller
                // enumerates the result.
                return directoryInfo.GetFiles(ExeFileSearchPattern, SearchOption.AllDirectories)
                    .OrderByDescending(f => f.CreationTimeUtc)
                    .Skip(1)
                    .Select(f => f.FullName);
            }
            catch (Exception ex)
            {
                _logger.Error("Could not enumerate directory {path}", ex, path);
                return Enumerable.Empty<string>();
            }
        }

        /// <summary>
        /// Logs a failure instead of rethrowing, so one locked file does not stop a caller that
        /// deletes several in a loop.
        /// </summary>
        public void Delete(string file)
        {
            try
            {
                File.Delete(file);
            }
            catch (Exception ex)
            {
                _logger.Error("Error deleting file {file}", ex, file);
            }
        }
    }
}
