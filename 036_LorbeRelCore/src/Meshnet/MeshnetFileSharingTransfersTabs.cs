namespace LorbeRel.Core.Meshnet;

/// <summary>
/// Tab the file-sharing dialog opens on (ShowFileSharingDialog); FileSharing is the default.
/// </summary>
public enum MeshnetFileSharingTransfersTabs
{
    FileSharing
}
