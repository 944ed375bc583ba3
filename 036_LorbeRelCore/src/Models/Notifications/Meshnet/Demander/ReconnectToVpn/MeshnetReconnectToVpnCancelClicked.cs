using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Meshnet.Demander.ReconnectToVpn;

/// <summary>
/// A marker event with no data: the user cancelled the Meshnet demand dialog.
/// </summary>
public sealed class MeshnetReconnectToVpnCancelClicked : IEvent
{
}
