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
    Running = Enabled,
    Started = Enabled,
    Starting = Enabling,
    Stopped = Disabled,
    Stopping = Disabling,
    Suspended = 17,
    SuspendedDeepScan,
    TemporarilyDisabled = Paused,
    TemporarilyDisabling = Pausing,

    // Members the application's callers use
    DisableFailed = 21,
    DisableInProgress = Disabling,
    EnableFailed = 23,
    EnableInProgress = Enabling,
    On = Enabled,
    ServiceFailure = 26,
    TurningOff = Disabling,
    TurningOn = Enabling,

    // Members 011's security score features use
    IncompatibleFilter = 29,
    ManuallyPaused,
    NotSupportedDeviceFilter,
    PermissionNotGranted,
    Updating,

    // Member the tray view model uses
    CommandCompleted = Enabled
}
