using System.Diagnostics.CodeAnalysis;

namespace LorbeRel.Core.Enums.Connection.Analytics;

/// <summary>
/// Possible connection intent trigger causes.
/// </summary>
[SuppressMessage("Design", "AV1135:Do not use a magic number")]
public enum ConnectionIntentTrigger
{
    /// <summary>
    /// Unspecified or default initial state. The connection intent does not have a specified source.
    /// Either an unsupported connection intent source mapping, or unknown.
    /// </summary>
    None = 0x1,

    /// <summary>
    /// Connection intent to auto-connect client was initiated by a user setting.
    /// </summary>
    AutoConnectUserSetting = 0x2,

    /// <summary>
    /// Connection intent is requested after a Snooze period completion.
    /// </summary>
    AfterSnooze = 0x3,

    /// <summary>
    /// Connection intent requested after automatic retry mechanics for various user triggers.
    /// </summary>
    Retry = 0x4,

    /// <summary>
    /// Connection intent requested by keep-alive soft reconnect automatic mechanics
    /// </summary>
    KeepAlive = 0x5,

    /// <summary>
    /// Connection intent requested after when Meshnet disconnected and needs to revert to VPN.
    /// </summary>
    AfterMeshnetDisconnected = 0x6,

    /// <summary>
    /// Connection intent requested as a retry after a no internet condition.
    /// </summary>
    RetryAfterNoNet = 0x7,

    /// <summary>
    /// Client's configuration was changed, which required a reconnect, or a full reconnect was not required, but a soft-reconnect was requested.
    /// </summary>
    ConfigChange = 0x8,

    /// <summary>
    /// Indicates a network change triggered a connection intent. This can be either a soft or full reconnect
    /// </summary>
    NetworkChange = 0x9,

    /// <summary>
    /// Indicates a server change was requested. This can be either a soft or full reconnect
    /// </summary>
    ServerChange = 0xA,

    /// <summary>
    /// Indicates an auto-pause was requested due to conn. status unknown
    /// </summary>
    Pause = 0xB,

    /// <summary>
    /// Indicates a broken tunnel trigger.
    /// </summary>
    RetryAfterBrokenTunnel = 0xC,

    // Members the application's callers use
    AutoConnect,
    AutoConnectOnAppStartup,
    DoubleVpnSticky,
    Fastest,
    Favorites,
    KillswitchAtStartup,
    PROTOCOL_CHANGE_FROM_SPEED_TEST,
    RESUME_CONNECTION,
    Recents,
    SWITCH_PRESSED
}
