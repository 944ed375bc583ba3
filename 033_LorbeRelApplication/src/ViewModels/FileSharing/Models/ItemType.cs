namespace LorbeRel.Application.ViewModels.FileSharing.Models;

/// <summary>
/// Distinguishes tree rows for a file, a folder or a whole transfer session.
/// </summary>
public enum ItemType
{
    File,
    Folder,
    Session,

    // Members the application's callers use
    Directory
}
