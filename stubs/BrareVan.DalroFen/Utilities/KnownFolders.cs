// Stand-in for the DalroFen file-transfer library (outside code no part holds).
using System;
using System.Diagnostics;
using System.IO;

namespace BrareVan.DalroFen.Utilities;

/// <summary>
/// Where received files are saved: the user's Downloads folder unless the Meshnet settings chose another.
/// </summary>
public static class KnownFolders
{
    public static string DefaultDownloadsFolder { get; } =
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");

    /// <summary>
    /// The current downloads location; the settings screens set it when the user picks a folder.
    /// </summary>
    public static string DownloadsFolder { get; set; } = DefaultDownloadsFolder;

    /// <summary>
    /// Opens Explorer at the item's folder with the item selected.
    /// </summary>
    public static void ExploreToLocation(string filePath)
    {
        Process.Start(new ProcessStartInfo("explorer.exe", $"/select,\"{filePath}\""));
    }
}
