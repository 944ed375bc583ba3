/*
 * Opens Windows Explorer at the location of a shared or received file, either showing a folder or
 * highlighting an item inside it. Callers pass a transfer item or a session node, and every route
 * ends in NavigateToSelectedPath or straight in one of the two Explore methods.
 * NavigateToSelectedPath turns paths into absolute form before comparing them with the downloads
 * folder, and that folder is always opened plainly. Path resolution and comparison go through the
 * injected IPathDiscovery.
 */
using System.Diagnostics;
using System.IO;
using BrareVan.DalroFen.Entities.Sessions;
using BrareVan.DalroFen.Utilities;
using LorbeRel.Application.UIServices.DalroFen;
using ItemType = LorbeRel.Application.ViewModels.FileSharing.Models.ItemType;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.Utilities;

public class PathNavigator : IPathNavigator
{
    private const string ExplorerExe = "explorer.exe";
    private readonly IPathDiscovery _pathDiscovery;
    
    public PathNavigator(IPathDiscovery pathDiscovery)
    {
        _pathDiscovery = pathDiscovery;
    }

    /// <summary>
    /// True when the path names either an existing file or an existing directory.
    /// </summary>
    public bool ExistsLocation(string fullPath)
    {
        return File.Exists(fullPath) || Directory.Exists(fullPath);
    }

    public void OpenInSessionFileLocationInProgress(TransferableItemModel model, string fullPath, SessionNodeStatus itemStatus)
    {
        // Items that are not files, such as folders, are opened directly with the default
        // selection behaviour.
        if (model.ItemType != ItemType.File)
        {
            NavigateToSelectedPath(fullPath);
            return;
        }
        
        var isSelected = true;
        // Only a successfully finished file is highlighted; for any other status the path is
        // trimmed with the item name and opened without selecting anything.
        if (itemStatus != SessionNodeStatus.FinishedSuccessfully)
        {
            fullPath = _pathDiscovery.TrimmedPath(fullPath, model.Name);
            isSelected = false;
        }

        NavigateToSelectedPath(fullPath, isSelected);
    }
    
    public void NavigateToSelectedPath(string fullPath, bool isSelected = true)
    {
        // Both sides are made absolute first, so a relative path and its absolute form compare as
        // the same location.
        var absoluteFullPath = Path.GetFullPath(fullPath);
        var downloadFolder = Path.GetFullPath(_pathDiscovery.GetDirectoryOfDownloadsFolder());
        // The downloads folder itself is opened as a plain window even when isSelected is true.
        if (_pathDiscovery.ArePathsEqual(absoluteFullPath, downloadFolder))
        {
            ExploreToLocation(absoluteFullPath);
        }
        else if (isSelected)
        {
            ExploreToLocationAndSelect(absoluteFullPath);
        }
        else
        {
            ExploreToLocation(absoluteFullPath);
        }
    }

    public void OpenOutSessionFileLocation(Session session, SessionNode resultFile)
    {
        var resultFileFullPath = _pathDiscovery.ResolvedCombine(session.DestinationDir, resultFile.FullPath);
        // If the combined path is gone, for example because the file was moved or deleted, the
        // downloads folder is opened instead.
        if (!resultFileFullPath.ExistsFileOrDir())
        {
            ExploreToLocation(Path.GetFullPath(_pathDiscovery.GetDirectoryOfDownloadsFolder()));
            return;
        }
        
        NavigateToSelectedPath(resultFileFullPath);
    }

    public void ExploreToLocationAndSelect(string filePath)
    {
        KnownFolders.ExploreToLocation(filePath);
    }

    public void ExploreToLocation(string filePath)
    {
        // The path is passed as the only argument to explorer.exe, which opens that location.
        Process.Start(ExplorerExe, filePath);
    }
}
