/*
 * GetPathSize checks the Directory attribute. For a file it reads that file's length; for a
 * directory it sums the lengths of files returned by a capped scan. Missing files and failed reads
 * or scans count as 0 bytes.
 */
using System.IO;
using System.Linq;
using BrareVan.DalroFen.Utilities;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.Utilities;

/// <summary>
/// Handles actions for files and folders put inside the file transfer tab's drop area.
/// </summary>
internal static class DropFileUtilities
{
    public static long GetPathSize(string path)
    {
        return !IsPathDirectory(path) ? GetFileSize(path) : GetDirectorySize(path);
    }

    private static bool IsPathDirectory(string path)
    {
        return File.GetAttributes(path).HasFlag(FileAttributes.Directory);
    }

    internal static string PathExistsOr(this string path, string alternativePath)
    {
        return File.Exists(path) || Directory.Exists(path) ? path : alternativePath;
    }

    private static long GetFileSize(string path)
    {
        // A path that vanished since it was selected counts as 0 bytes.
        if (!File.Exists(path))
        {
            return 0;
        }

        try
        {
            return new FileInfo(path).Length;
        }
        catch
        {
            return 0;
        }
    }

    private static long GetDirectorySize(string path)
    {
        // The scan stops at 1000 files and 5 levels deep, so larger trees are under-counted.
        var (scanned, error) = DirectoryScanning.ScanDirectory(
            path,
            maxFileCount: 1000,
            maxTraversalDepth: 5
        );

        // Any nonzero error makes the whole directory count as 0 bytes, not a partial sum.
        if (error != 0)
        {
            return 0;
        }

        return scanned.Sum(GetFileSize);
    }

    internal static void NavigateAndSelectWhen(this string path, bool isSelected)
    {
        global::LorbeRel.Application.ViewModels.FileSharing.Utilities.PathNavigator.NavigateToSelectedPath(path, isSelected);
    }
}
