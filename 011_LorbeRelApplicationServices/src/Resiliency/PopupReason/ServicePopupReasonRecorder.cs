/*
 * Keeps, for one process run, the service readiness history that the popup explanation later
 * needs. RecordPublished reads registry values and service probes outside the lock. Then, under
 * the lock, it either opens an incident on a NotRunning or Error publication or closes it on a
 * publication that shows a service process answered. RecordAppInitiatedRestart stores the service
 * pid at restart time, so that a later readiness from a different pid marks the restart as
 * recovered. Snapshot copies every field under the same lock into a ServicePopupContext, so the
 * popup sees one consistent moment.
 */
using System;
using System.ServiceProcess;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.ServiceChannelStatus;
using LorbeRel.Application.Services.Resiliency.VersionCheck;
using BrareVan.LorbeRel.Infrastructure.States;

namespace LorbeRel.Application.Services.Resiliency.PopupReason;

/// <summary>
/// Records the service readiness publications over the current run, so the service popup can explain why it appeared.
/// </summary>
internal sealed class ServicePopupReasonRecorder
    : IServicePopupReasonRecorder
{
    private readonly TimeProvider _timeProvider;
    private readonly IServiceInformationProvider _serviceInformationProvider;
    private readonly IServiceChannelStatusClient _serviceChannelStatusClient;
    private readonly IStateRegistry _stateRegistry;
    private readonly ILogger<ServicePopupReasonRecorder> _logger;
    /// <summary>
    /// Guards every mutable field below. Monitor locks are reentrant, so IsIncidentOpen can take it
    /// again even if it is called while the lock is held.
    /// </summary>
    private readonly object _lock = new();

    /// <summary>
    /// Non-null only while an incident is open; it holds the failure publication that opened the
    /// incident, not the latest one.
    /// </summary>
    private ServiceStatusPublication? _incidentFailurePublication;
    private ServiceStatusPublication? _lastClosedIncident;
    private DateTimeOffset? _lastClosedIncidentAt;
    private ServiceStatusPublication? _lastPendingRestartPublication;
    private DateTimeOffset? _lastAppInitiatedRestartAt;
    /// <summary>
    /// The service pid read at the last app-initiated restart, compared against the pid of later
    /// readiness publications.
    /// </summary>
    private string? _restartPid;
    private bool _restartRecovered;
    private VersionMismatchDecision? _lastVersionMismatchDecision;
    private string? _lastKnownServiceVersion;
    /// <summary>
    /// Becomes true at the first readiness and is never reset, so each failure publication records
    /// whether the service had been ready earlier in this run.
    /// </summary>
    private bool _serviceSeenReady;

    /// <summary>
    /// Initializes a new instance of the <see cref="ServicePopupReasonRecorder"/> class.
    /// </summary>
    /// <param name="timeProvider">Time source used to relate events in time.</param>
    /// <param name="serviceInformationProvider">Reads the service's reported version.</param>
    /// <param name="serviceChannelStatusClient">Reads whether the service channel reports the service running.</param>
    /// <param name="stateRegistry">Reads the service state registry values.</param>
    /// <param name="logger">Logging.</param>
    public ServicePopupReasonRecorder(
        TimeProvider timeProvider,
        IServiceInformationProvider serviceInformationProvider,
        IServiceChannelStatusClient serviceChannelStatusClient,
        IStateRegistry stateRegistry,
        ILogger<ServicePopupReasonRecorder> logger)
    {
        _timeProvider = timeProvider;
        _serviceInformationProvider = serviceInformationProvider;
        _serviceChannelStatusClient = serviceChannelStatusClient;
        _stateRegistry = stateRegistry;
        _logger = logger;
    }

    /// <inheritdoc/>
    public void RecordPublished(ServiceStatus status, ServiceStatusTrigger trigger)
    {
        var now = _timeProvider.GetUtcNow();

        // Decided before the lock. The costly SCM, channel and lifetime reads below run only when
        // this publication would open a new incident, and stay null otherwise.
        var opensIncident = OpensIncident(status, trigger);
        var serviceVersion = ReadState("vpn.service.version");
        var servicePid = ReadState("pid!.svc");
        // TryRead yields null if the call throws, so a failed probe leaves that evidence unknown
        // instead of failing the whole publication.
        var scmStatus = opensIncident
            ? TryRead<ServiceControllerStatus?>(() => _serviceInformationProvider.GetServiceControllerStatus("lorberel-service"), nameof(IServiceInformationProvider.GetServiceControllerStatus))
            : null;

        var serviceIsRunning = opensIncident
            ? TryRead<bool?>(() => _serviceChannelStatusClient.IsServiceRunning, nameof(IServiceChannelStatusClient.IsServiceRunning))
            : null;

        var vpnLifetimeRaw = opensIncident ? ReadState("vpn.service.lifetime") : null;

        lock (_lock)
        {
            if (!string.IsNullOrEmpty(serviceVersion))
            {
                _lastKnownServiceVersion = serviceVersion;
            }

            // An Install trigger never opens an incident and clears recovery. The restart counts
            // as recovered again only after a later ready publication from a different pid.
            if (trigger == ServiceStatusTrigger.Install)
            {
                _restartRecovered = false;
            }

            switch (status)
            {
                // A NotRunning or Error publication while an incident is already open matches no
                // case, so the incident keeps the evidence it opened with.
                case ServiceStatus.NotRunning or ServiceStatus.Error when opensIncident:
                    _incidentFailurePublication = new ServiceStatusPublication(
                        status,
                        trigger,
                        now,
                        scmStatus,
                        serviceIsRunning,
                        vpnLifetimeRaw,
                        _serviceSeenReady);
                    break;

                // Ready, and NeedsRestart and VersionMismatch too, mean a service process answered,
                // so they close the incident and count as readiness.
                case ServiceStatus.Ready or ServiceStatus.NeedsRestart or ServiceStatus.VersionMismatch:
                    RecordServiceReady(status, trigger, now, servicePid);
                    break;
            }
        }
    }

    /// <inheritdoc/>
    public void RecordAppInitiatedRestart()
    {
        var now = _timeProvider.GetUtcNow();
        var servicePid = ReadState("pid!.svc");
        lock (_lock)
        {
            // Overwrites any earlier restart, so recovery is judged only against this newest
            // restart and its pid.
            _lastAppInitiatedRestartAt = now;
            _restartPid = servicePid;
            _restartRecovered = false;
        }
    }

    /// <inheritdoc/>
    public void RecordVersionMismatchDecision(ServiceUsageBlockers blockers, Version serviceVersion)
    {
        var decision = new VersionMismatchDecision(blockers, serviceVersion);
        lock (_lock)
        {
            _lastVersionMismatchDecision = decision;
        }
    }

    /// <inheritdoc/>
    public ServicePopupContext Snapshot()
    {
        lock (_lock)
        {
            return new ServicePopupContext(
                _incidentFailurePublication,
                _lastPendingRestartPublication,
                _lastAppInitiatedRestartAt,
                _restartRecovered,
                _lastVersionMismatchDecision,
                _lastKnownServiceVersion)
            {
                LastClosedIncident = _lastClosedIncident,
                LastClosedIncidentAt = _lastClosedIncidentAt,
            };
        }
    }

    private void RecordServiceReady(ServiceStatus status, ServiceStatusTrigger trigger, DateTimeOffset now, string? servicePid)
    {
        if (status == ServiceStatus.NeedsRestart)
        {
            // No process-level probe is made for a restart order, so those fields are null. The
            // seen-ready flag is captured before this readiness sets it.
            _lastPendingRestartPublication = new ServiceStatusPublication(
                status,
                trigger,
                now,
                ScmStatus: null,
                PidAlive: null,
                VpnLifetimeRaw: null,
                _serviceSeenReady);
        }

        EndIncident(now);

        _serviceSeenReady = true;
        // Example: a restart recorded with pid "100" followed by a ready publication with pid
        // "204" sets recovery. Pid "100", an empty pid, or no recorded restart leave it unchanged.
        // Only a new restart or an Install clears it.
        if (IsNewServiceProcessSinceRestart(servicePid))
        {
            _restartRecovered = true;
        }
    }

    /// <summary>
    /// Moves the open incident into the last-closed slot, together with the closing time. With no
    /// open incident, the previously closed one stays.
    /// </summary>
    private void EndIncident(DateTimeOffset now)
    {
        if (_incidentFailurePublication is null)
        {
            return;
        }

        _lastClosedIncident = _incidentFailurePublication;
        _lastClosedIncidentAt = now;
        _incidentFailurePublication = null;
    }

    private bool OpensIncident(ServiceStatus status, ServiceStatusTrigger trigger)
    {
        var isUnavailable = status is ServiceStatus.NotRunning or ServiceStatus.Error;
        return isUnavailable && trigger != ServiceStatusTrigger.Install && !IsIncidentOpen();
    }

    private bool IsNewServiceProcessSinceRestart(string? servicePid)
    {
        return _lastAppInitiatedRestartAt.HasValue
            && !string.IsNullOrEmpty(servicePid)
            && servicePid != _restartPid;
    }

    private bool IsIncidentOpen()
    {
        lock (_lock)
        {
            return _incidentFailurePublication is not null;
        }
    }

    private string? ReadState(string key)
    {
        return TryRead(() => _stateRegistry.Get(key), key);
    }

    /// <summary>
    /// Catches every exception, logs it with the given label, and returns default, which is null
    /// for the nullable and reference types read here.
    /// </summary>
    private T? TryRead<T>(Func<T> read, string what)
    {
        try
        {
            return read();
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Could not read {What} for the service popup reason", what);
            return default;
        }
    }
}
