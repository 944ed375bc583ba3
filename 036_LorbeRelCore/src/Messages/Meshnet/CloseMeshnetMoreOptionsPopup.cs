using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// Asks the UI to close the Meshnet more-options popup; has no payload.
/// </summary>
public sealed class CloseMeshnetMoreOptionsPopup : IUiEvent, INotification
{
}
