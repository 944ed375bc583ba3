using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// Asks the UI to show the Meshnet link-device window; has no payload.
/// </summary>
public sealed class ShowMeshnetLinkDeviceWindow : IUiEvent, INotification
{
}
