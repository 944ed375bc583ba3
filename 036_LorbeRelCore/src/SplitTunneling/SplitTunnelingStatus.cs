namespace LorbeRel.Core.SplitTunneling;
/// <summary>
/// Unknown is zero and is the default.
/// </summary>
public enum SplitTunnelingStatus
{
    Unknown,
    OK,
    DriverNotInstalled,
    ServiceNotRunning,

    // Members the application's callers use
    Ready,
    Running
}
