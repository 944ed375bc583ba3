using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Settings;

/// <summary>
/// Published when the user clicks log out; has no payload.
/// </summary>
public sealed class LogoutClickedMessage : IUiEvent, INotification
{
}
