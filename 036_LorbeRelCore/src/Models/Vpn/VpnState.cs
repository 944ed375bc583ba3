/*
 * Connection states, numbered implicitly from 0 to 4, with Disconnected as the default.
 */
namespace LorbeRel.Core.Models.Vpn;

public enum VpnState
{
    Disconnected,
    Disconnecting,
    Connecting,
    Connected,
    FindingServer
};
