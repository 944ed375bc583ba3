/*
 * Contract for showing transferred items on disk. It holds a check that a path exists and calls
 * that open or select a path. One call opens an item that is still in a session, given its status.
 * Another opens a finished session's result file.
 */
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.Utilities;

/// <summary>
/// Opens transferred files and folders in the file explorer.
/// </summary>
public interface IPathNavigator
{
    bool ExistsLocation(string fullPath);

    void OpenInSessionFileLocationInProgress(TransferableItemModel model, string fullPath, SessionNodeStatus itemStatus);

    void NavigateToSelectedPath(string fullPath, bool isSelected = true);

    void OpenOutSessionFileLocation(Session session, SessionNode resultFile);

    void ExploreToLocationAndSelect(string filePath);

    void ExploreToLocation(string filePath);
}
