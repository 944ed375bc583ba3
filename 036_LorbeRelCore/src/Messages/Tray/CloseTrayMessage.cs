using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Tray;

/// <summary>
/// Asks the UI to close the tray popup; has no payload.
/// </summary>
public sealed class CloseTrayMessage : IUiEvent, INotification
{
}
