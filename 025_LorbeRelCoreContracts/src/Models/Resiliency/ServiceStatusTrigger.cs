/*
 * Trigger kinds numbered implicitly from Startup at 0 to VersionMismatchRecheck at 25, with no
 * aliases, so each value is distinct; inserting a member anywhere before the end shifts every
 * later number by one.
 */
namespace LorbeRel.Core.Contracts.Models.Resiliency;

public enum ServiceStatusTrigger
{
    Startup = 0,

    StateEventVpnLifetime,

    StateEventPid,

    FallbackPoll,

    AppInitiatedRestart,

    VersionMismatch,

    QaDeeplink,

    RestartRequestFinished,

    // Members the application's callers use
    AppStartup,
    BackgroundProcessStartup,
    BackgroundProcessStateEventPid,
    BackgroundProcessStateEventVpnLifetime,
    BackgroundProcessStateFallbackPoll,
    BroadcastStopped,
    ChannelRecreation,
    CrashMonitoring,
    Install,
    Manual,
    Polling,
    Reconciled,
    RestartRequestCompleted,
    RestartToken,
    StateEvent,
    StatusProbe,
    VersionCheck,
    VersionMismatchRecheck
}
