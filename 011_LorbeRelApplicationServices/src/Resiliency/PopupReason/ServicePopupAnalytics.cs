/*
 * Sends a developer analytics event for each service popup that is reported. It keeps a separate
 * shown-count for each popup kind and drops reports once that count passes the per-session cap.
 * Both public entry points go through Report. Report reads the clock and atomically increments its
 * own counter. It then captures the recorder context and reads the service state snapshot on a
 * thread pool thread. These four values go into a PopupActivation, which Report hands to a
 * kind-specific payload builder. Each builder starts from CommonPayload and adds its own keys,
 * writing absent values as placeholder strings or -1. Any exception inside Report is logged and
 * not propagated.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using FendaTo.Core.Enums;
using FendaTo.Core.Interfaces;
using LorbeRel.Core.Contracts.Models.Resiliency;
using FendaTo.BridaLia.Enums;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;
using BridaLiaAnalyticsResult = FendaTo.Core.Enums.BridaLiaAnalyticsResult;

namespace LorbeRel.Application.Services.Resiliency.PopupReason;

/// <summary>
/// Reports the reason behind each service unavailability popup to developer analytics,
/// together with a snapshot of the service state. Reports at most a limited number of
/// times per session.
/// </summary>
internal sealed class ServicePopupAnalytics : IServicePopupAnalytics
{
    /// <summary>
    /// Each popup kind has its own counter, so each kind is sent at most 10 times. The 11th and
    /// later shows are only logged at debug level.
    /// </summary>
    private const int MaxReportsPerSession = 10;
    /// <summary>
    /// Sent as "schema_version" in every payload.
    /// </summary>
    private const int SchemaVersion = 1;
    /// <summary>
    /// Placeholders: Missing marks an empty string, Unknown marks null or an unrecognised trigger,
    /// None marks the absence of a publication, and NotInstalled marks a service reported as not
    /// installed.
    /// </summary>
    private const string Missing = "missing";
    private const string Unknown = "unknown";
    private const string None = "none";
    private const string NotInstalled = "not_installed";
    /// <summary>
    /// Names written to "trigger_source" by TriggerSourceName, one for each recognised
    /// ServiceStatusTrigger.
    /// </summary>
    private const string StartupTrigger = "startup";
    private const string StateEventVpnLifetimeTrigger = "state_event_vpn_lifetime";
    private const string StateEventPidTrigger = "state_event_pid";
    private const string FallbackPollTrigger = "fallback_poll";
    private const string AppInitiatedRestartTrigger = "app_initiated_restart";
    private const string VersionMismatchTrigger = "version_mismatch";
    private const string QaDeeplinkTrigger = "qa_deeplink";
    private const string RestartRequestFinishedTrigger = "restart_request_finished";

    private readonly IServicePopupReasonRecorder _recorder;
    private readonly IServiceStateSnapshotReader _snapshotReader;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly TimeProvider _timeProvider;
    private readonly ILogger<ServicePopupAnalytics> _logger;

    /// <summary>
    /// Incremented only through Interlocked, so concurrent reports each get a distinct count.
    /// Nothing here resets them, so the cap lasts as long as this instance.
    /// </summary>
    private int _serviceNotRunningShownCount;
    private int _pendingRestartShownCount;

    public ServicePopupAnalytics(
        IServicePopupReasonRecorder recorder,
        IServiceStateSnapshotReader snapshotReader,
        IDeveloperAnalytics developerAnalytics,
        TimeProvider timeProvider,
        ILogger<ServicePopupAnalytics> logger)
    {
        _recorder = recorder;
        _snapshotReader = snapshotReader;
        _developerAnalytics = developerAnalytics;
        _timeProvider = timeProvider;
        _logger = logger;
    }

    /// <summary>
    /// requestedAt is used to pick which incident publication the popup belongs to and to compute
    /// show_delay_ms.
    /// </summary>
    public Task ReportServiceNotRunningShown(DateTimeOffset requestedAt)
    {
        return Report(
            "bg_process_not_running",
            () => Interlocked.Increment(ref _serviceNotRunningShownCount),
            activation => BuildServiceNotRunningPayload(activation, requestedAt));
    }

    public Task ReportPendingRestartShown()
    {
        return Report(
            "bg_process_needs_to_be_restarted",
            () => Interlocked.Increment(ref _pendingRestartShownCount),
            BuildPendingRestartPayload);
    }

    /// <summary>
    /// The count is incremented before the cap check, so skipped calls still advance it. The value
    /// sent as shown_count_this_session is the 1-based position of this show: the third show sends
    /// 3.
    /// </summary>
    private async Task Report(
        string name,
        Func<int> incrementShownCount,
        Func<PopupActivation, Dictionary<string, object>> buildPayload)
    {
        try
        {
            // The time is taken before the awaited snapshot read, so time spent reading does not
            // enter the ages and delays computed from it.
            var now = _timeProvider.GetUtcNow();
            var shownCount = incrementShownCount();
            // With the cap at 10, counts of 11 and above return here without reading or sending
            // anything.
            if (shownCount > MaxReportsPerSession)
            {
                _logger.LogDebug(
                    "Skipped {Name} popup reason, shown {ShownCount} times this session",
                    name,
                    shownCount);
                return;
            }

            // The recorder context is taken synchronously, before the snapshot read is awaited.
            var context = _recorder.Snapshot();
            // Task.Run moves the synchronous Read off the caller's thread. ConfigureAwait(false)
            // lets the rest of the method continue on a pool thread.
            var snapshot = await Task.Run(_snapshotReader.Read).ConfigureAwait(false);
            var activation = new PopupActivation(snapshot, context, now, shownCount);
            var payload = buildPayload(activation);
            var result = _developerAnalytics.SendDeveloperAnalyticsEvent(payload);
            // Success and DebugModeForcedResponse are logged at Information. Any other result is
            // logged at Warning.
            var logLevel = result == BridaLiaAnalyticsResult.Success
                        || result == BridaLiaAnalyticsResult.DebugModeForcedResponse
                ? LogLevel.Information
                : LogLevel.Warning;

            // payload["reason"] is always present, because CommonPayload sets it for both popup
            // kinds.
            _logger.Log(
                logLevel,
                "Reported {Name} popup reason {Reason}, result {Result}, payload {Payload}",
                name,
                payload["reason"],
                result,
                Describe(payload));
        }
        catch (Exception ex)
        {
            // This catches exceptions from the snapshot read, the payload builders and the send.
            // The returned task still completes normally.
            _logger.LogError(ex, "Failed to report {Name} popup reason", name);
        }
    }

    private static Dictionary<string, object> BuildServiceNotRunningPayload(
        PopupActivation activation,
        DateTimeOffset requestedAt)
    {
        var (snapshot, context, now, _) = activation;
        // This is the open incident if there is one. Otherwise it is the last closed incident, but
        // only if that incident closed at or after the popup was requested.
        var publication = ShownIncident(context, requestedAt);
        var reason = ServicePopupReasons.ForServiceNotRunning(snapshot, context, now);
        var payload = CommonPayload("bg_process_not_running", reason, publication, activation);

        payload["service_version"] = RegistryValue(snapshot.ServiceVersionRaw);
        // True only while an incident is still open, which tells it apart from the closed-incident
        // fallback chosen above.
        payload["incident_open"] = context.IncidentFailurePublication is not null;
        // If the popup was requested 1250 ms before now, this is 1250. It is -1 if requestedAt is
        // later than now.
        payload["show_delay_ms"] = ElapsedMilliseconds(requestedAt, now);
        // The trigger_ keys describe the incident publication behind the popup and are all "none"
        // when there is none. The plain keys below describe the snapshot taken at report time.
        payload["service_seen_ready_before"] = publication is null ? None : publication.ServiceSeenReadyBefore;
        payload["trigger_scm_status"] = publication is null ? None : NameOrUnknown(publication.ScmStatus);
        payload["trigger_pid_alive"] = publication is null ? None : OrUnknown(publication.PidAlive);
        // A null raw lifetime is turned into an empty string here, so it reports as "missing"
        // rather than "unknown".
        payload["trigger_vpn_lifetime"] = publication is null ? None : LifetimeValue(publication.VpnLifetimeRaw ?? string.Empty);
        payload["scm_status"] = ServiceField(snapshot.ServiceInstalled, snapshot.ScmStatus);
        payload["start_type"] = ServiceField(snapshot.ServiceInstalled, snapshot.StartType);
        payload["service_installed"] = OrUnknown(snapshot.ServiceInstalled);
        payload["pid_alive"] = OrUnknown(snapshot.PidAlive);
        payload["service_state_ready"] = OrUnknown(snapshot.ServiceStateReady);
        payload["vpn_lifetime"] = LifetimeValue(snapshot.VpnLifetimeRaw);
        payload["allow_background_processes"] = OrUnknown(snapshot.AllowBackgroundProcesses);
        payload["silent_start_available"] = OrUnknown(snapshot.SilentStartAvailable);
        payload["app_elevated"] = OrUnknown(snapshot.AppElevated);
        // The updater and tp entries apply the not_installed rule using their own installed flags.
        payload["updater_scm_status"] = ServiceField(snapshot.UpdaterInstalled, snapshot.UpdaterScmStatus);
        payload["updater_start_type"] = ServiceField(snapshot.UpdaterInstalled, snapshot.UpdaterStartType);
        payload["tp_scm_status"] = ServiceField(snapshot.TpInstalled, snapshot.TpScmStatus);

        return payload;
    }

    private static Dictionary<string, object> BuildPendingRestartPayload(
        PopupActivation activation)
    {
        var (snapshot, context, _, _) = activation;
        var publication = context.LastPendingRestartPublication;
        var reason = ServicePopupReasons.ForPendingRestart(context);
        // Version mismatch details are attached only when the last pending-restart publication
        // came from a version mismatch recheck.
        var decision = publication?.Trigger == ServiceStatusTrigger.VersionMismatchRecheck
            ? context.LastVersionMismatchDecision
            : null;
        var payload = CommonPayload(
            "bg_process_needs_to_be_restarted",
            reason,
            publication,
            activation);

        // Uses the version held by the mismatch decision when there is one, and the raw snapshot
        // string otherwise.
        payload["service_version"] = decision is null
            ? RegistryValue(snapshot.ServiceVersionRaw)
            : decision.ServiceVersion.ToString();
        payload["restart_check_enabled"] = OrUnknown(snapshot.RestartCheckEnabled);
        // The blocker keys are added only together with a decision, so the set of keys in the
        // payload varies between reports.
        if (decision is not null)
        {
            payload["deciding_blocker"] = decision.Blockers.DecidingState.ToString();
            payload["vpn_state"] = decision.Blockers.VpnState.ToString();
            payload["vpn_busy"] = decision.Blockers.VpnBusy;
            payload["meshnet_enabled"] = decision.Blockers.MeshnetEnabled;
            payload["split_tunneling_enabled"] = decision.Blockers.SplitTunnelingEnabled;
            payload["kill_switch_enabled"] = decision.Blockers.KillSwitchEnabled;
        }

        return payload;
    }

    /// <summary>
    /// Builds the keys shared by both popup kinds. The publication may be null, in which case the
    /// trigger keys become "none" or -1.
    /// </summary>
    private static Dictionary<string, object> CommonPayload(
        string name,
        string reason,
        ServiceStatusPublication? publication,
        PopupActivation activation)
    {
        var (snapshot, context, now, shownCount) = activation;
        return new Dictionary<string, object>
        {
            ["name"] = name,
            ["schema_version"] = SchemaVersion,
            ["reason"] = reason,
            ["trigger_source"] = TriggerSourceName(publication?.Trigger),
            ["trigger_status"] = publication?.Status.ToString() ?? None,
            ["trigger_age_ms"] = ElapsedMilliseconds(publication?.At, now),
            ["seconds_since_app_restart"] = ElapsedSeconds(context.LastAppInitiatedRestartAt, now),
            ["service_is_restarting"] = OrUnknown(snapshot.ServiceIsRestarting),
            ["last_status"] = NameOrUnknown(snapshot.LastServiceStatus),
            ["shown_count_this_session"] = shownCount,
            ["app_version"] = snapshot.AppVersion?.ToString() ?? Unknown,
            ["last_known_service_version"] = string.IsNullOrEmpty(context.LastKnownServiceVersion) ? Missing : context.LastKnownServiceVersion,
            ["app_started_after_update"] = OrUnknown(snapshot.AppStartedAfterUpdate),
            ["app_uptime_s"] = ElapsedSeconds(snapshot.ProcessStartTime, now),
            ["os_uptime_min"] = snapshot.OsUptimeMinutes ?? -1,
            ["restart_recovered"] = context.RestartRecovered,
        };
    }

    /// <summary>
    /// A null trigger maps to "none", and an enum value not listed here maps to "unknown".
    /// </summary>
    private static string TriggerSourceName(ServiceStatusTrigger? trigger)
    {
        return trigger switch
        {
            null => None,
            ServiceStatusTrigger.BackgroundProcessStartup => StartupTrigger,
            ServiceStatusTrigger.BackgroundProcessStateEventVpnLifetime => StateEventVpnLifetimeTrigger,
            ServiceStatusTrigger.BackgroundProcessStateEventPid => StateEventPidTrigger,
            ServiceStatusTrigger.BackgroundProcessStateFallbackPoll => FallbackPollTrigger,
            ServiceStatusTrigger.AppInitiatedRestart => AppInitiatedRestartTrigger,
            ServiceStatusTrigger.VersionMismatchRecheck => VersionMismatchTrigger,
            ServiceStatusTrigger.QaDeeplink => QaDeeplinkTrigger,
            ServiceStatusTrigger.RestartRequestFinished => RestartRequestFinishedTrigger,
            _ => Unknown,
        };
    }

    /// <summary>
    /// A closed incident counts for this popup only if it closed at or after requestedAt. One that
    /// closed earlier belongs to an earlier popup.
    /// </summary>
    private static ServiceStatusPublication? ShownIncident(
        ServicePopupContext context,
        DateTimeOffset requestedAt)
    {
        return context.IncidentFailurePublication
            ?? (context.LastClosedIncidentAt >= requestedAt ? context.LastClosedIncident : null);
    }

    /// <summary>
    /// The result is truncated toward zero, so 1.9 ms gives 1. A null start or a start later than
    /// now gives -1.
    /// </summary>
    private static long ElapsedMilliseconds(DateTimeOffset? since, DateTimeOffset now)
    {
        return since is { } start && now >= start
            ? (long)(now - start).TotalMilliseconds
            : -1;
    }

    /// <summary>
    /// The result is truncated, so 90.7 s gives 90. A null start or a start later than now gives
    /// -1.
    /// </summary>
    private static int ElapsedSeconds(DateTimeOffset? since, DateTimeOffset now)
    {
        return since is { } start && now >= start
            ? (int)(now - start).TotalSeconds
            : -1;
    }

    /// <summary>
    /// Returns a boxed bool or the string "unknown", so the type of the payload value depends on
    /// whether the value is known.
    /// </summary>
    private static object OrUnknown(bool? value) => value is { } v ? v : Unknown;

    /// <summary>
    /// Gives the enum member name. Per Enum.ToString, an undefined numeric value gives its number
    /// as a string.
    /// </summary>
    private static string NameOrUnknown<T>(T? value)
        where T : struct, Enum
    {
        return value?.ToString() ?? Unknown;
    }

    /// <summary>
    /// A service that is not installed cannot have a status, so a missing service
    /// reports as "not_installed" while an unknown status of an installed one
    /// reports as "unknown".
    /// </summary>
    private static string ServiceField<T>(bool? installed, T? value)
        where T : struct, Enum
    {
        return installed == false ? NotInstalled : NameOrUnknown(value);
    }

    /// <summary>
    /// Returns the raw service version: "missing" when it is empty, "unknown" when
    /// it is absent.
    /// </summary>
    private static string RegistryValue(string? raw) => raw switch
    {
        null => Unknown,
        { Length: 0 } => Missing,
        _ => raw,
    };

    /// <summary>
    /// Null and empty follow the same rules as RegistryValue. Any other value goes through
    /// LifetimeName.
    /// </summary>
    private static string LifetimeValue(string? raw) => raw switch
    {
        null => Unknown,
        { Length: 0 } => Missing,
        _ => LifetimeName(raw),
    };

    /// <summary>
    /// Parsing ignores case, so differently cased input comes back as the member's declared name.
    /// Numeric strings also parse, and text that does not parse is returned unchanged.
    /// </summary>
    private static string LifetimeName(string raw)
    {
        return Enum.TryParse<global::LorbeRel.Service.Contracts.States.ServiceLifetime>(
            raw,
            true,
            out var lifetime)
            ? lifetime.ToString()
            : raw;
    }

    /// <summary>
    /// Used only for the log line; it produces "key=value" pairs separated by ", ".
    /// </summary>
    private static string Describe(Dictionary<string, object> payload)
    {
        return string.Join(", ", payload.Select(entry => $"{entry.Key}={entry.Value}"));
    }

    /// <summary>
    /// Bundles the inputs of one report so both builders share a single signature. Builders
    /// deconstruct it positionally and discard the fields they do not use.
    /// </summary>
    private readonly record struct PopupActivation(
        ServiceStateSnapshot Snapshot,
        ServicePopupContext Context,
        DateTimeOffset Now,
        int ShownCount);
}
