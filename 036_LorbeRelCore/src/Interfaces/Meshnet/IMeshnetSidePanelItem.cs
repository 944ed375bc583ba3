/*
 * Read-only view of one Meshnet side panel entry: address, names, device type, server, and online
 * and routing state. IsRouting is nullable, allowing a third state.
 */
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Meshnet;

public interface IMeshnetSidePanelItem
{
    string MagicDns { get; }

    string DeviceIp { get; }

    DeviceType DeviceType { get; }

    ServerDescription Server { get; }

    bool IsOnline { get; }

    bool PeerAllowsTrafficRouting { get; }

    bool IsButtonElement { get; }

    bool? IsRouting { get; }

    string Nickname { get; }

    string DeviceDisplayName { get; }
}
