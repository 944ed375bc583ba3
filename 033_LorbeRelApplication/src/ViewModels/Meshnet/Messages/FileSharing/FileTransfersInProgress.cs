using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.Messages.FileSharing
{
    /// <summary>
    /// Whether any device has a transfer running or finalizing, in either direction.
    /// </summary>
    public readonly record struct FileTransfersInProgress(bool IsInProgress) : IUiEvent;
}
