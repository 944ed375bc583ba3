/*
 * Provides path helpers for file sharing: resolving combined paths, trimming, comparing, and
 * building a node's final path.
 */
using System;
using System.IO;
using BrareVan.DalroFen.Entities.Sessions;
using BrareVan.DalroFen.Utilities;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.Utilities;

public class PathDiscovery : IPathDiscovery
{
    public string ResolvedCombine(string directory, string fileName)
        => Path.GetFullPath(Path.Combine(directory, fileName));

    public string TrimmedPath(string fullPath, string trimPart)
        => fullPath.TrimEnd(trimPart.ToCharArray());

    public string GetDirectoryOfDownloadsFolder() => KnownFolders.DownloadsFolder;

    /// <summary>
    /// Trailing backslashes and letter case are ignored, so C:\a\ equals c:\A.
    /// </summary>
    public bool ArePathsEqual(string pathA, string pathB) => string.Equals(
        pathA.TrimEnd('\\'),
        pathB.TrimEnd('\\'),
        StringComparison.InvariantCultureIgnoreCase);

    /// <summary>
    /// Replaces the last slash-separated segment with FinalFileName, so a/b.txt with c.txt gives
    /// a/c.txt; an empty name keeps FullPath.
    /// </summary>
    public string BuildFullFinalPath(SessionNode sessionNode)
    {
        if (string.IsNullOrEmpty(sessionNode.FinalFileName))
        {
            return sessionNode.FullPath;
        }

        var parts = sessionNode.FullPath.Split('/');
        parts[parts.Length - 1] = sessionNode.FinalFileName;

        return string.Join("/", parts);
    }
}
