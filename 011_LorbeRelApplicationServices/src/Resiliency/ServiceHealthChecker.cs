/*
 * Tracks the background service status and publishes each change to listeners and to the
 * in-process event bus. Status is read from the channel status client and pushed through
 * UpdateServiceStatus, which serializes updates with a semaphore, filters repeats and transitions
 * blocked by update or restart states, and records what was published. Triggers come from app
 * startup, registry state events after startup, the end of a restart request, and a 5-second
 * fallback poll that runs from startup until the lifetime key event first arrives with the service
 * ready. IsServiceReady combines the last status with the configured flag.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using BrareVan.LorbeRel.Startup.Ordering;
using LorbeRel.Application.Services.Resiliency.PopupReason;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.ServiceChannelStatus;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Models.Settings;
using Polly;
using Polly.Retry;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.Services.Resiliency;

public sealed partial class ServiceHealthChecker : IServiceHealthChecker, IDisposable, IAfterStartup, IOrderedStep
{
    private readonly IServiceController _serviceController;
    private readonly IServiceChannelStatusClient _serviceChannelStatusClient;
    private readonly ILogger _log;
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _config;
    private readonly IServiceStatusNotifier _serviceStatusNotifier;
    private readonly TimeProvider _timeProvider;
    private readonly IServicePopupReasonRecorder _popupReasonRecorder;
    private readonly AsyncRetryPolicy<bool> _retryPolicy;
    private readonly SemaphoreSlim _statusUpdateLock = new(1, 1);
    /// <summary>
    /// True once the current LastServiceStatus was fully pushed out; because it starts false, a
    /// first reading equal to the initial Unknown is still published once.
    /// </summary>
    private bool _statusNotified;

    /// <summary>
    /// Set once by StopFallbackPoll and never cleared, so after that the poll stays stopped and
    /// StartFallbackPoll returns without starting it.
    /// </summary>
    private volatile bool _registryProvenLive;

    // The registry watcher can fire before IAfterStartup runs; state events are ignored until startup completes.
    private volatile bool _startupComplete;

    private readonly CancellationTokenSource _fallbackPollCts = new();

    private bool _serviceIsRestarting;
    /// <summary>
    /// Set between BeginRestartRequest and EndRestartRequest; while it is set and
    /// ServiceIsRestarting is true, AllChannelsReady is not published.
    /// </summary>
    private volatile bool _restartRequestRunning;

    private readonly IDisposable _statesEventsBag;

    public int Weight => SequentialAppEventWeight.ServiceHealthChecker;

    internal static readonly TimeSpan FallbackPollInterval = TimeSpan.FromSeconds(5);

    [StateEvent("vpn.service.lifetime", new[] { "pid!.svc" })]
    internal async Task OnStatesChanged(string? key)
    {
        if (!_startupComplete)
        {
            return;
        }

        // Stop the fallback poll only once the service is actually ready.
        if (key == "pid!.svc" && await _serviceChannelStatusClient.IsServiceReady().ConfigureAwait(false))
        {
            StopFallbackPoll();
        }

        // The lifetime key is recorded as Reconciled and any other key as StateEvent; the trigger
        // is only used for logging and the popup reason record.
        var trigger = key == "pid!.svc" ? ServiceStatusTrigger.Reconciled : ServiceStatusTrigger.StateEvent;
        await GetAndUpdateServiceStatus(trigger).ConfigureAwait(false);
    }

    public ServiceHealthChecker(
        IServiceController serviceController,
        IServiceChannelStatusClient serviceChannelStatusClient,
        IStateRegistry stateRegistry,
        IEventFacade eventFacade,
        IOptionsMonitor<LorbeRelFeatureConfig> config,
        IServiceStatusNotifier serviceStatusNotifier,
        TimeProvider timeProvider,
        IServicePopupReasonRecorder popupReasonRecorder,
        ILogger<ServiceHealthChecker> log)
    {
        _serviceController = serviceController;
        _serviceChannelStatusClient = serviceChannelStatusClient;
        LastServiceStatus = ServiceStatus.Unknown;
        IsServiceConfigured = false;
        _config = config;
        _eventFacade = eventFacade;
        _serviceStatusNotifier = serviceStatusNotifier;
        _timeProvider = timeProvider;
        _popupReasonRecorder = popupReasonRecorder;
        _log = log;

        _retryPolicy = Policy
            .HandleResult(false)
            .Or<Exception>()
            .RetryAsync(1);
        // The returned subscription is kept so Dispose can release it.
        _statesEventsBag = stateRegistry.AutoSubscribe(this);
    }

    public Task OnAfterStartup()
    {
        // Set before the poll and the first read so state events arriving from now on are
        // processed instead of dropped.
        _startupComplete = true;
        StartFallbackPoll();
        return GetAndUpdateServiceStatus(ServiceStatusTrigger.AppStartup);
    }

    public bool ServiceIsRestarting
    {
        get => _serviceIsRestarting;
        set
        {
            // Only setting the property to true records an app-initiated restart; clearing it
            // records nothing.
            _serviceIsRestarting = value;
            if (value)
            {
                _popupReasonRecorder.RecordAppInitiatedRestart();
            }
        }
    }

    public void BeginRestartRequest() => _restartRequestRunning = true;

    public void EndRestartRequest()
    {
        _restartRequestRunning = false;
        // Clears the flag first, then re-reads the status in the background, since an
        // AllChannelsReady seen during the request was refused by IsStatusTransitionAllowed and
        // would otherwise wait for the next trigger.
        GetAndUpdateServiceStatus(ServiceStatusTrigger.RestartRequestCompleted).SafeIgnore(_log);
    }

    public async Task<ServiceStatus> GetServiceStatus() => await GetServiceAndChannelStatus().ConfigureAwait(false);

    public ServiceStatus LastServiceStatus { get; private set; }

    public bool IsServiceConfigured { get; set; }

    public bool IsServiceReady
    {
        // Both conditions are needed: AllChannelsReady with IsServiceConfigured false still
        // reports not ready.
        get => LastServiceStatus == ServiceStatus.AllChannelsReady && IsServiceConfigured;
    }

    private async Task GetAndUpdateServiceStatus(ServiceStatusTrigger trigger)
    {
        var serviceStatus = await GetServiceAndChannelStatus().ConfigureAwait(false);
        await UpdateServiceStatus(serviceStatus, trigger).ConfigureAwait(false);
    }

    public async Task UpdateServiceStatus(ServiceStatus newStatus, ServiceStatusTrigger trigger)
    {
        // Serializes updates from startup, state events, the poll and restart completion so the
        // checks and the stored status are never interleaved.
        await _statusUpdateLock.WaitAsync().ConfigureAwait(false);
        try
        {
            // Notify (toasts / UI status) exactly once per actual status transition; return early
            // while the status is unchanged and the notification for it has already been delivered.
            if (!IsNewOrUnnotifiedStatus(newStatus) || !IsStatusTransitionAllowed(newStatus))
            {
                return;
            }

            // Cleared before the awaited call below, so a failure there leaves the status marked
            // as not delivered.
            _statusNotified = false;
            _log.LogInformation("Service status changed to {NewStatus}, trigger: {Trigger}", newStatus, trigger);

            // The configured flag is refreshed from the channel client on every published change,
            // replacing any value set through the property.
            var isServiceConfigured = await _serviceChannelStatusClient.IsServiceReady().ConfigureAwait(false);
            IsServiceConfigured = isServiceConfigured;
            LastServiceStatus = newStatus;

            _popupReasonRecorder.RecordPublished(newStatus, trigger);

            _log.LogInformation("Notifying service status change: {newStatus}", newStatus);
            _statusNotified = true;

            // Not awaited; IOnServiceStatusChange listeners run in the background and their
            // failures go to SafeIgnore.
            _serviceStatusNotifier.Notify(new ServiceStatusChangedArguments(newStatus)).SafeIgnore(_log);

            _eventFacade.PublishAndForget(new ServiceRunningStatus(newStatus));
        }
        finally
        {
            _statusUpdateLock.Release();
        }
    }

    private bool IsStatusTransitionAllowed(ServiceStatus newStatus)
    {
        // Worked cases: AllChannelsReady during a restart request with ServiceIsRestarting set is
        // refused; from a last status other than UpdatingInProgress everything else passes; after
        // UpdatingInProgress nothing passes unless a restart is flagged, and then any status but
        // AllChannelsReady passes, such as Unknown.
        if (newStatus == ServiceStatus.AllChannelsReady && _restartRequestRunning && ServiceIsRestarting)
        {
            _log.LogInformation("Service restart request is running, ignoring AllChannelsReady");
            return false;
        }
        if (LastServiceStatus != ServiceStatus.UpdatingInProgress)
        {
            return true;
        }

        if (!ServiceIsRestarting)
        {
            return false;
        }

        return newStatus != ServiceStatus.AllChannelsReady;
    }

    /// <summary>
    /// True for a changed status, or for the same status when its earlier publish did not reach the
    /// end.
    /// </summary>
    private bool IsNewOrUnnotifiedStatus(ServiceStatus newStatus) =>
        newStatus != LastServiceStatus || (newStatus == LastServiceStatus && !_statusNotified);

    private void StartFallbackPoll()
    {
        if (_registryProvenLive)
        {
            return;
        }

        _log.LogInformation("Starting service status fallback poll");
        PollUntilRegistryLive(_fallbackPollCts.Token).SafeIgnore(_log);
    }

    private async Task PollUntilRegistryLive(CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            try
            {
                // The delay uses the injected TimeProvider; cancelling the token ends the wait
                // with OperationCanceledException, which leaves the loop.
                await Task.Delay(FallbackPollInterval, _timeProvider, token).ConfigureAwait(false);
                await GetAndUpdateServiceStatus(ServiceStatusTrigger.StatusProbe).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception exception)
            {
                // Any other error is logged and the loop keeps polling.
                _log.LogWarning(exception, "Service health fallback poll iteration failed");
            }
        }
    }

    private void StopFallbackPoll()
    {
        if (_registryProvenLive)
        {
            return;
        }

        // Marked before cancelling, so a second call, including the one from Dispose, returns
        // early.
        _registryProvenLive = true;
        _log.LogInformation("Stopping service status fallback poll");
        _fallbackPollCts.Cancel();
    }

    public void Dispose()
    {
        _statesEventsBag.Dispose();
        // Stopped before the token source is disposed so a running poll is cancelled first.
        StopFallbackPoll();
        _fallbackPollCts.Dispose();
        _statusUpdateLock.Dispose();
    }
}
