/*
 * Opens File Explorer at a transfer's path. NavigateToSelectedPath opens the Downloads folder
 * itself when the path is that folder. Otherwise it hands the path to
 * KnownFolders.ExploreToLocation when isSelected is true, or starts explorer.exe with the path as
 * its argument.
 */
using System;
using System.Diagnostics;
using System.IO;
using BrareVan.DalroFen.Utilities;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.Utilities;

public static class PathNavigator
{
    private const string ExplorerExe = "explorer.exe";

    public static void NavigateToSelectedPath(string fullPath, bool isSelected = true)
    {
        if (IsFullPathSameAsDownloadsFolder(fullPath))
        {
            ExploreToLocation(fullPath);
            return;
        }

        if (isSelected)
        {
            ExploreToLocationAndSelect(fullPath);
            return;
        }

        ExploreToLocation(fullPath);
    }

    public static void ExploreToLocationAndSelect(string filePath)
    {
        KnownFolders.ExploreToLocation(filePath);
    }

    public static void ExploreToLocation(string filePath)
    {
        Process.Start(ExplorerExe, filePath);
    }

    /// <summary>
    /// Both paths are made absolute and have trailing backslashes trimmed before a case-insensitive
    /// comparison. For example, a Downloads path written with a trailing backslash or in different
    /// letter case still matches.
    /// </summary>
    private static bool IsFullPathSameAsDownloadsFolder(string fullPath)
    {
        var transferPath = Path.GetFullPath(fullPath);
        var downloadsPath = Path.GetFullPath(KnownFolders.DownloadsFolder);
        return string.Equals(
            transferPath.TrimEnd('\\'),
            downloadsPath.TrimEnd('\\'),
            StringComparison.InvariantCultureIgnoreCase);
    }
}
