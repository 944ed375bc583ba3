namespace LorbeRel.Core.Models.Meshnet;

/// <summary>
/// Includes transition states between Off and On.
/// </summary>
public enum MeshnetState
{
    Off,
    On,
    TurningOn,
    TurningOff,

    // Members the application's callers use
    Binded,
    Busy,
    CONNECTING,
    Connected,
    ConnectedOff,
    Disconnected,
    Error,
    ExpiryNearby,
    InProgress,
    NeedsUpdate,
    ON = On,
    RateKill = 16,
    Running,

    // Members the service's callers use (the service's meshnet state combined with the VPN's)
    VPNDisabledMeshnetEnabled,
    VPNConnectingMeshnetEnabled,
    VPNConnectedMeshnetEnabled,

    // Members 033's device list and side panel read
    Restarted,
    OnboardingRequired,

    // The file-sharing dashboard's names for On and Off
    Started = On,
    Stopped = Off,

    // The service's and the side panel's names for Off and On (the service reports Disabled, and
    // the app's service client reads its three VPN...MeshnetEnabled states as Enabled)
    Disabled = Off,
    Enabled = On
}
