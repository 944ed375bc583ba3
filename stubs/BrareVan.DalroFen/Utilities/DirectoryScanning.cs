// Stand-in for the DalroFen file-transfer library (outside code no part holds).
using System;
using System.Collections.Generic;
using System.IO;

namespace BrareVan.DalroFen.Utilities;

/// <summary>
/// Why a directory scan stopped; None when the whole tree was read.
/// </summary>
public enum DirectoryScanError
{
    None = 0,
    DirectoryNotFound,
    FileCountExceeded,
    TraversalDepthExceeded,
    AccessDenied,
}

public static class DirectoryScanning
{
    /// <summary>
    /// The files under a directory, at most maxFileCount of them and at most maxTraversalDepth
    /// directories deep (files directly in the directory are at depth 1). A tree over either limit,
    /// a missing directory or an unreadable one gives the error and the files found so far.
    /// </summary>
    public static (string[] Files, DirectoryScanError Error) ScanDirectory(string path, int maxFileCount, int maxTraversalDepth)
    {
        var files = new List<string>();
        if (!Directory.Exists(path))
        {
            return (files.ToArray(), DirectoryScanError.DirectoryNotFound);
        }

        var error = Scan(path, 1, maxFileCount, maxTraversalDepth, files);
        return (files.ToArray(), error);
    }

    private static DirectoryScanError Scan(string directory, int depth, int maxFileCount, int maxTraversalDepth, List<string> files)
    {
        if (depth > maxTraversalDepth)
        {
            return DirectoryScanError.TraversalDepthExceeded;
        }

        try
        {
            foreach (var file in Directory.EnumerateFiles(directory))
            {
                if (files.Count == maxFileCount)
                {
                    return DirectoryScanError.FileCountExceeded;
                }

                files.Add(file);
            }

            foreach (var subdirectory in Directory.EnumerateDirectories(directory))
            {
                var error = Scan(subdirectory, depth + 1, maxFileCount, maxTraversalDepth, files);
                if (error != DirectoryScanError.None)
                {
                    return error;
                }
            }
        }
        catch (Exception e) when (e is UnauthorizedAccessException or IOException)
        {
            return DirectoryScanError.AccessDenied;
        }

        return DirectoryScanError.None;
    }
}
