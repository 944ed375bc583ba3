namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

public enum ThreatProtectionFeatureState
{
    Disabled,
    Enabled,

    // Members the application's callers use
    DisabledTemporaryByTillReenable,
    DisabledTemporaryByUser,
    Disabling,
    Enabling,
    Error,
    Paused,
    Pausing,
    Pending,
    PendingDeepScan,
    Resuming,
    Running,
    Started,
    Starting,
    Stopped,
    Stopping,
    Suspended,
    SuspendedDeepScan,
    TemporarilyDisabled,
    TemporarilyDisabling,

    // Members the application's callers use
    DisableFailed,
    DisableInProgress,
    EnableFailed,
    EnableInProgress,
    On,
    ServiceFailure,
    TurningOff,
    TurningOn,

    // Members 011's security score features use
    IncompatibleFilter,
    ManuallyPaused,
    NotSupportedDeviceFilter,
    PermissionNotGranted,
    Updating,

    // Member the tray view model uses
    CommandCompleted
}
