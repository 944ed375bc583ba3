namespace LorbeRel.Core.Contracts.Models.Resiliency;

public static class ServiceStatusExtensions
{
    /// <summary>
    /// AllChannelsReady counts as running as well, so check with this method rather than comparing
    /// to Running alone.
    /// </summary>
    public static bool IsRunning(this ServiceStatus serviceStatus) =>
        serviceStatus is ServiceStatus.Running or ServiceStatus.AllChannelsReady;
}

public enum ServiceStatus
{
    /// <summary>
    /// -1 keeps Undefined apart from Running, which takes 0 as the first implicit value.
    /// </summary>
    Undefined = -1,

    /// <summary>
    /// Running state when service succssesfully started after reboot or by user action.
    /// </summary>
    Running,

    /// <summary>
    /// Stopped state when service is stopped by the OS or by the user.
    /// </summary>
    Stopped,

    Waiting,

    /// <summary>
    /// The user can control the vpn and do some actions
    /// </summary>
    AllChannelsReady,

    /// <summary>
    /// Service is restarting
    /// </summary>
    PendingRestart,

    // Members the application's callers use
    Connected,
    Error,
    InProgress,
    Initializing,
    NeedsRestart,
    NotRunning,
    READY,
    Ready = READY,
    Refreshed = 12,
    StopRequestedExpectDown,
    Synchronizing,
    Terminated,
    Unknown,
    Up,
    Updated,
    UpdatingInProgress,
    VersionMismatch,

    // the service's updater health check starts from it
    Uninitialized
}
