/*
 * Opens the system file browser at a transferred file's location, falling back to the Downloads
 * folder when a path is missing or does not exist. Open works from a session and a file
 * identifier, while OpenFromTree works from a tree item and branches on transfer direction and
 * node state. Each path comes either from the transfers store or from combining the session
 * destination with the node path, and is then handed to the path navigator.
 */
using System;
using System.IO;
using BrareVan.DalroFen.Common;
using BrareVan.DalroFen.Entities.Sessions;
using BrareVan.DalroFen.Utilities;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.Utilities;

public class FileExplorer : IFileExplorer
{
    private readonly ITransfersEntities _transfersEntities;
    private readonly IPathNavigator _pathNavigator;
    private readonly IPathDiscovery _pathDiscovery;

    public FileExplorer(
        ITransfersEntities transfersEntities,
        IPathNavigator pathNavigator,
        IPathDiscovery pathDiscovery)
    {
        _transfersEntities = transfersEntities;
        _pathNavigator = pathNavigator;
        _pathDiscovery = pathDiscovery;
    }

    /// <summary>
    /// An unknown session does nothing. A null fileId opens the destination directory chosen by
    /// PathExistsOr, with Downloads as the alternative.
    /// </summary>
    public void Open(Guid sessionId, string? fileId)
    {
        var session = _transfersEntities.GetSession(sessionId);
        if (session is null)
        {
            return;
        }

        if (fileId is null)
        {
            _pathNavigator.ExploreToLocation(
                DropFileUtilities.PathExistsOr(session.DestinationDir, KnownFolders.DownloadsFolder));
            return;
        }

        // A stored path that is absent or not found falls back to Downloads; otherwise the file is
        // shown selected.
        var filePath = _transfersEntities.GetPath(sessionId, fileId);
        if (filePath is null || !_pathNavigator.ExistsLocation(filePath))
        {
            _pathNavigator.ExploreToLocation(
                Path.GetFullPath(KnownFolders.DownloadsFolder));
            return;
        }

        _pathNavigator.ExploreToLocationAndSelect(filePath);
    }

    public void OpenFromTree(TransferableItemModel transferItem)
    {
        var session = _transfersEntities.GetSession(transferItem.SessionId);
        if (session is null)
        {
            return;
        }

        var currentSessionNode = SessionUtilities.LocateFileInSession(session, transferItem.FileId);
        if (currentSessionNode is null)
        {
            return;
        }

        // Finished incoming files use the stored path from the transfers store; other states fall
        // through to the later branches.
        if (session.Direction == InOut.Incoming
            && currentSessionNode.State == SessionNodeStatus.Finished)
        {
            var transferablePath = _transfersEntities.GetPath(transferItem.SessionId, transferItem.FileId);
            if (transferablePath is null || !_pathNavigator.ExistsLocation(transferablePath))
            {
                _pathNavigator.ExploreToLocation(
                    Path.GetFullPath(KnownFolders.DownloadsFolder));
                return;
            }

            _pathNavigator.NavigateToSelectedPath(transferablePath);
            return;
        }
        if (session.Direction == InOut.Outgoing)
        {
            var filePath = _pathDiscovery.ResolvedCombine(session.DestinationDir, currentSessionNode.FullPath);
            if (!_pathNavigator.ExistsLocation(filePath))
            {
                _pathNavigator.ExploreToLocation(
                    Path.GetFullPath(KnownFolders.DownloadsFolder));
                return;
            }

            _pathNavigator.OpenOutSessionFileLocation(session, currentSessionNode);
            return;
        }
        // What remains are incoming nodes that are not finished. Their path is built from the
        // destination directory and the node path, and while the session root is in flight the
        // navigator also receives the node state.
        var fullFinalPath = _pathDiscovery.ResolvedCombine(session.DestinationDir, currentSessionNode.FullPath);
        if (session.Root.State == SessionNodeStatus.InFlight)
        {
            _pathNavigator.OpenInSessionFileLocationInProgress(transferItem, fullFinalPath, currentSessionNode.State);
            return;
        }

        if (!_pathNavigator.ExistsLocation(fullFinalPath))
        {
            _pathNavigator.ExploreToLocation(
                Path.GetFullPath(KnownFolders.DownloadsFolder));
            return;
        }

        _pathNavigator.NavigateToSelectedPath(fullFinalPath);
    }
}
