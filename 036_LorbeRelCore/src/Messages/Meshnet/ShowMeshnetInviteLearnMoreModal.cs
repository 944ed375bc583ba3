using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// Asks the UI to show the Meshnet invite learn-more modal; has no payload.
/// </summary>
public sealed class ShowMeshnetInviteLearnMoreModal : IUiEvent, INotification
{
}
