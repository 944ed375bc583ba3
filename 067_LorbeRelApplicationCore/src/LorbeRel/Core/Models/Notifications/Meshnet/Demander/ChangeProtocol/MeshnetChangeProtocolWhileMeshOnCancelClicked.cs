using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Meshnet.Demander.ChangeProtocol;

/// <summary>
/// The prompt to turn Meshnet off before changing the protocol; Reconnect tells the variant that
/// also reconnects the VPN.
/// </summary>
public sealed class MeshnetChangeProtocolWhileMeshOnCancelClicked(bool reconnect) : IEvent
{
    public bool Reconnect { get; } = reconnect;
}
