/*
 * Produces one text block describing the configured folders. Each folder gets a header, then one
 * line per file with its file version, then either its subfolder names or, when recursion is on,
 * the same listing for each subfolder. Output joins the lines with the platform newline.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Liberation.Diagnostics.Diagnostics
{
    public class InstalledAppFiles : IDiagnostics
    {
        private readonly string[] _foldersPath;
        private readonly bool _enumerateSubFolders;

        public InstalledAppFiles(string[] foldersPath, bool enumerateSubFolders)
        {
            _foldersPath = foldersPath;
            _enumerateSubFolders = enumerateSubFolders;
        }

        public async Task<IEnumerable<string>> Output()
        {
            var files = GetFilesFromSpecifiedDirectories(_foldersPath, _enumerateSubFolders);
            return new[]
            {
                string.Join(
                    System.Environment.NewLine,
                    files)
            };
        }

        private IEnumerable<string> GetFilesFromSpecifiedDirectories(string[] foldersPaths, bool enumerateSubFolders)
        {
            var result = new List<string>();
            foreach (var folderPath in foldersPaths)
            {
                var di = new DirectoryInfo(folderPath);
                // Only the last path segment is used in the header. The header is added before the
                // existence check, so a missing folder still appears as a header with nothing
                // under it.
                result.Add($"===== Directory : {di.Name} =====");

                if (!di.Exists)
                {
                    continue;
                }

                result.AddRange(EnumerateFiles(di));

                if (_enumerateSubFolders)
                {
                    // Recursion passes each subfolder's full path, so every level gets its own
                    // header. For a folder holding file a.dll and subfolder x, the lines are the
                    // folder's header, the a.dll line, x's header, then x's contents.
                    result.AddRange(GetFilesFromSpecifiedDirectories(di.GetDirectories().Select(x => x.FullName).ToArray(),
                        enumerateSubFolders));
                }
                else
                {
                    // Without recursion, only the names of the immediate subfolders are listed,
                    // under the files.
                    result.AddRange(EnumerateFolders(di));
                }
            }
            return result;
        }

        private IEnumerable<string> EnumerateFiles(DirectoryInfo directoryInfo)
        {
            foreach (var fileInfo in directoryInfo.GetFiles())
            {
                // FileVersion is null for files without version information, which leaves the text
                // after 'Version: ' empty.
                yield return $"{fileInfo.Name}, Version: {FileVersionInfo.GetVersionInfo(fileInfo.FullName).FileVersion}";
            }
        }

        private IEnumerable<string> EnumerateFolders(DirectoryInfo directoryInfo)
        {
            foreach (var fileInfo in directoryInfo.GetDirectories())
            {
                yield return fileInfo.Name;
            }
        }
    }
}
