namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models;

/// <summary>
/// Unknown is the default so an unset value does not read as disconnected.
/// </summary>
public enum ServerVpnState
{
    Unknown,
    Disconnected,
    Connected,
    Connecting,
    Paused,

    // Members the application's callers use
    Disabled,
    Default = Unknown
}
