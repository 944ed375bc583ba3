using System;
using System.ServiceProcess;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Application.Services.Resiliency.VersionCheck;

namespace LorbeRel.Application.Services.Resiliency.PopupReason;

/// <summary>
/// Tag values are stable strings; renaming one changes what consumers of the tag receive.
/// </summary>
internal static class ServicePopupReasons
{
    public const string ReadyAtShow = "ready_at_show";
    public const string ServiceNotInstalled = "service_not_installed";
    public const string ServiceDisabled = "service_disabled";
    public const string RestartInProgress = "restart_in_progress";
    public const string RestartNotRecovered = "restart_not_recovered";
    public const string BgProcessesDisabled = "bg_processes_disabled";
    public const string ServiceGracefulStop = "service_graceful_stop";
    public const string ServiceProcessExited = "service_process_exited";
    public const string ServiceStartPending = "service_start_pending";
    public const string ServiceStartingNotReady = "service_starting_not_ready";
    public const string ServiceStopped = "service_stopped";
    public const string Other = "other";
    public const string Unknown = "unknown";
    public const string QaForced = "qa_forced";
    public const string VersionMismatchVpnBusy = "version_mismatch_vpn_busy";
    public const string VersionMismatchMeshnet = "version_mismatch_meshnet";
    public const string VersionMismatchSplitTunneling = "version_mismatch_split_tunneling";
    public const string VersionMismatchKillSwitch = "version_mismatch_kill_switch";
    public const string VersionMismatchUnknownBlocker = "version_mismatch_unknown_blocker";
    public const string ServiceRestartNotCompleted = "service_restart_not_completed";

    /// <summary>A restart still counts as a fresh recovery attempt for this long after it was requested.</summary>
    public static readonly TimeSpan RecentRestartWindow = TimeSpan.FromSeconds(120);

    /// <summary>A not-ready state right after the app launches may be the service's final shutdown, not a restart.</summary>
    public static readonly TimeSpan RelaunchShutdownWindow = TimeSpan.FromSeconds(45);

    /// <summary>
    /// Classify a not-ready service into a stable reason tag.
    /// </summary>
    /// <param name="snapshot">The service state found right now.</param>
    /// <param name="context">What was recorded while the service was running.</param>
    /// <param name="now">The current time.</param>
    /// <returns>A tag describing why the service appears not ready.</returns>
    public static string ForServiceNotRunning(ServiceStateSnapshot snapshot, ServicePopupContext context, DateTimeOffset now)
    {
        var incident = context.IncidentFailurePublication;

        // The order of checks is the order of precedence: direct live facts come first, then
        // recorded evidence, and the raw controller status comes last.
        if (snapshot.ServiceStateReady is true)
        {
            return ReadyAtShow;
        }

        if (snapshot.ServiceInstalled is false)
        {
            return ServiceNotInstalled;
        }

        if (snapshot.StartType is ServiceStartMode.Disabled)
        {
            return ServiceDisabled;
        }

        // A restart happening now takes priority over an older restart that never recovered.
        if (snapshot.ServiceIsRestarting is true)
        {
            return RestartInProgress;
        }

        if (IsUnrecoveredRestart(snapshot, context, incident, now))
        {
            return RestartNotRecovered;
        }

        if (IsStoppedByBackgroundProcessesOff(snapshot, incident))
        {
            return BgProcessesDisabled;
        }

        if (HasGracefulStopEvidence(snapshot, incident))
        {
            return ServiceGracefulStop;
        }

        if (HasProcessExitEvidence(incident))
        {
            return ServiceProcessExited;
        }

        // StopPending never reaches this point, because HasGracefulStopEvidence already returned
        // on it.
        var categorized = snapshot.ScmStatus switch
        {
            ServiceControllerStatus.StartPending or ServiceControllerStatus.ContinuePending => ServiceStartPending,
            ServiceControllerStatus.Running when snapshot.ServiceStateReady is false => ServiceStartingNotReady,
            ServiceControllerStatus.Stopped => ServiceStopped,
            _ => Other,
        };

        return categorized;
    }

    /// <summary>
    /// Classify a service restart that never completed, from the trigger that caused it.
    /// </summary>
    /// <param name="context">What was recorded while the service was running.</param>
    /// <returns>A tag describing what asked for the restart.</returns>
    public static string ForPendingRestart(ServicePopupContext context)
    {
        var restart = context.LastPendingRestartPublication;
        if (restart is null)
        {
            return Unknown;
        }

        // A restart ordered by a version check is explained by the most recent blocker decision,
        // which may come from a different check than this restart.
        var reason = restart.Trigger switch
        {
            ServiceStatusTrigger.VersionCheck => VersionMismatchReason(context.LastVersionMismatchDecision),
            ServiceStatusTrigger.Manual => QaForced,
            _ when IsHealthCheckTrigger(restart.Trigger) => ServiceRestartNotCompleted,
            _ => Unknown,
        };

        return reason;
    }

    /// <summary>
    /// A restart the app asked for never came back: no readiness was observed after it, and the service is not restarting now.
    /// </summary>
    private static bool IsUnrecoveredRestart(
        ServiceStateSnapshot snapshot,
        ServicePopupContext context,
        ServiceStatusPublication? incident,
        DateTimeOffset now)
    {
        // Only an explicit false counts; null (restart state unknown) does not match, so the
        // restart is not blamed.
        if (context.LastAppInitiatedRestartAt is not { } restartAt
            || context.RestartRecovered
            || snapshot.ServiceIsRestarting is not false)
        {
            return false;
        }

        return IsRecentRestart(restartAt, incident, now);
    }

    /// <summary>
    /// A restart counts as ongoing while it is still fresh, or while it still explains the current incident.
    /// </summary>
    private static bool IsRecentRestart(DateTimeOffset restartAt, ServiceStatusPublication? incident, DateTimeOffset now)
    {
        // Example: restart at 10:00:00 and popup at 10:03:00 fall outside the 120 s window, but an
        // incident that opened at 10:01:30 is still inside it, so the restart is still blamed.
        return IsWithin(now - restartAt, RecentRestartWindow)
            || (incident is not null && IsWithin(incident.At - restartAt, RecentRestartWindow));
    }

    /// <summary>
    /// Background processes are switched off and the service was never seen ready — it stopped because it was never kept running, not because it crashed.
    /// </summary>
    private static bool IsStoppedByBackgroundProcessesOff(ServiceStateSnapshot snapshot, ServiceStatusPublication? incident)
    {
        if (!AreBackgroundProcessesOff(snapshot))
        {
            return false;
        }

        // A service never seen ready before the incident stopped because it was not kept alive.
        // After a relaunch, graceful-stop evidence within 45 s of app start counts as well.
        return (incident is not null && !incident.ServiceSeenReadyBefore) || IsRelaunchDuringShutdown(snapshot, incident);
    }

    /// <summary>
    /// Background processes are switched off: the service is told not to stay running in the background.
    /// </summary>
    private static bool AreBackgroundProcessesOff(ServiceStateSnapshot snapshot)
    {
        // When the setting is unknown or allowed, a Manual start type still counts as switched
        // off; an explicit false always counts.
        if (snapshot.AllowBackgroundProcesses ?? true)
        {
            return snapshot.StartType is ServiceStartMode.Manual;
        }

        return true;
    }

    /// <summary>
    /// The incident opened right after the app launched — that is the former service leaving, not a failure of the new one.
    /// </summary>
    private static bool IsRelaunchDuringShutdown(ServiceStateSnapshot snapshot, ServiceStatusPublication? incident)
    {
        return IsIncidentRightAfterAppStart(snapshot, incident) && HasGracefulStopEvidence(snapshot, incident);
    }

    /// <summary>
    /// The incident opened within a short time after the app process started.
    /// </summary>
    private static bool IsIncidentRightAfterAppStart(ServiceStateSnapshot snapshot, ServiceStatusPublication? incident)
    {
        return incident is not null
            && snapshot.ProcessStartTime is { } processStartTime
            && IsWithin(incident.At - processStartTime, RelaunchShutdownWindow);
    }

    /// <summary>
    /// The service was being stopped, now or when the incident opened, or it announced its own stop.
    /// </summary>
    private static bool HasGracefulStopEvidence(ServiceStateSnapshot snapshot, ServiceStatusPublication? incident)
    {
        if (snapshot.ScmStatus is ServiceControllerStatus.StopPending
            || incident?.ScmStatus is ServiceControllerStatus.StopPending)
        {
            return true;
        }

        return HasAnnouncedStop(incident);
    }

    /// <summary>
    /// The service process was still alive while its lifetime state already reported it stopped.
    /// </summary>
    private static bool HasAnnouncedStop(ServiceStatusPublication? incident)
    {
        // Both conditions must hold: a live pid with a Stopped lifetime means the service stopped
        // on its own.
        return incident is { PidAlive: true } && IsStoppedLifetime(incident.VpnLifetimeRaw);
    }

    /// <summary>
    /// The service was ready, and the last thing observed was its process going away.
    /// </summary>
    private static bool HasProcessExitEvidence(ServiceStatusPublication? incident)
    {
        // PidAlive must be an explicit false; null (unknown) is not taken as an exit.
        return incident is { ServiceSeenReadyBefore: true, PidAlive: { } pidAlive } && !pidAlive;
    }

    private static bool IsHealthCheckTrigger(ServiceStatusTrigger trigger)
    {
        return trigger is ServiceStatusTrigger.Polling
            or ServiceStatusTrigger.CrashMonitoring
            or ServiceStatusTrigger.ChannelRecreation
            or ServiceStatusTrigger.RestartToken
            or ServiceStatusTrigger.Startup;
    }

    private static string VersionMismatchReason(VersionMismatchDecision? decision)
    {
        // A null decision, or a deciding state not listed here, maps to the unknown-blocker tag.
        return decision?.Blockers.DecidingState switch
        {
            ServiceUsageState.VpnBusy => VersionMismatchVpnBusy,
            ServiceUsageState.MeshnetEnabled => VersionMismatchMeshnet,
            ServiceUsageState.SplitTunnelingEnabled => VersionMismatchSplitTunneling,
            ServiceUsageState.KillSwitchEnabled => VersionMismatchKillSwitch,
            _ => VersionMismatchUnknownBlocker,
        };
    }

    private static bool IsStoppedLifetime(string? raw)
    {
        return Enum.TryParse<Service.Contracts.States.ServiceLifetime>(raw, true, out var lifetime)
            && lifetime == Service.Contracts.States.ServiceLifetime.Stopped;
    }

    private static bool IsWithin(TimeSpan age, TimeSpan window)
    {
        // A negative age, meaning the event came before the reference time, is never within the
        // window; both ends are inclusive.
        return age >= TimeSpan.Zero && age <= window;
    }
}
