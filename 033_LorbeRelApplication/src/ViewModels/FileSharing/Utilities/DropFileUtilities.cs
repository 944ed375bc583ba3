/*
 * Helpers that check local paths and open them in Windows Explorer. A path equal to the Downloads
 * folder is opened as a folder; any other path is either selected in its folder through
 * KnownFolders or opened directly, as the caller chooses.
 */
using System;
using System.IO;
using System.Windows.Interop;
using BrareVan.DalroFen.Utilities;

namespace LorbeRel.Application.ViewModels.FileSharing.Utilities
{
    internal static class DropFileUtilities
    {
        internal static bool PathExists(this string path)
        {
            // Null or empty gives false; otherwise true when the path is an existing file or
            // directory.
            return !string.IsNullOrEmpty(path) && (File.Exists(path) || Directory.Exists(path));
        }

        internal static void NavigateAndSelectWhen(this string path, bool isSelected = true)
        {
            PathNavigator.NavigateToSelectedPath(path, isSelected);
        }
    }
    
    public static class PathNavigator
    {
        private const string ExplorerExe = "explorer.exe";

        public static void NavigateToSelectedPath(string fullPath, bool isSelected = true)
        {
            // The Downloads folder is opened itself rather than selected, whatever isSelected
            // says.
            if (IsFullPathSameAsDownloadsFolder(fullPath))
            {
                ExploreToLocation(fullPath);
                return;
            }

            if (isSelected)
            {
                ExploreToLocationAndSelect(fullPath);
            }
            else
            {
                ExploreToLocation(fullPath);
            }
        }
        
        private static void ExploreToLocationAndSelect(string filePath)
        {
            KnownFolders.ExploreToLocation(filePath);
        }

        public static void ExploreToLocation(string filePath)
        {
            // Adding the path through ArgumentList lets the runtime quote it, so paths with spaces
            // reach Explorer as one argument. An empty path starts Explorer with no argument.
            var startInfo = new System.Diagnostics.ProcessStartInfo(ExplorerExe);
            if (!string.IsNullOrEmpty(filePath))
            {
                startInfo.ArgumentList.Add(filePath);
            }

            System.Diagnostics.Process.Start(startInfo);
        }

        private static bool IsFullPathSameAsDownloadsFolder(string fullPath) 
        {
            // Both paths are made absolute, then trailing backslashes are trimmed and case is
            // ignored. For example, a Downloads path ending in a backslash matches the same path
            // written without it.
            var inputPath = Path.GetFullPath(fullPath);
            var downloadsPath = Path.GetFullPath(KnownFolders.DownloadsFolder);

            return string.Equals(
                inputPath.TrimEnd('\\'), 
                downloadsPath.TrimEnd('\\'), 
                StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
