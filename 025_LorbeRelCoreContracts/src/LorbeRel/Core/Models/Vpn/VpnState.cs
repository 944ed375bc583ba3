/*
 * Connection states numbered implicitly from Disconnected at 0; TryingToConnect equals
 * FindingServer, 4.
 */
namespace LorbeRel.Core.Models.Vpn;

public enum VpnState
{
    Disconnected,
    Disconnecting,
    Connecting,
    Connected,
    FindingServer,

    // Members the application's callers use
    Empty,
    Error,
    Exit,
    Exited,
    Failed,
    IspInfoUnstable,
    NetworkOffline,
    None,
    NotConnected,
    Paused,
    Pausing,
    Pending,
    Reconnecting,
    TryingToConnect = FindingServer,
    /// <summary>
    /// Without 19 it would follow the alias as 5 and equal Empty.
    /// </summary>
    Waiting = 19,
    Unknown
}
