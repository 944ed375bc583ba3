using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.Messages.FileSharing
{
    /// <summary>
    /// Empties the drop area; has no payload.
    /// </summary>
    public readonly struct ClearItemsInDropArea : IUiEvent
    {
    }
}
