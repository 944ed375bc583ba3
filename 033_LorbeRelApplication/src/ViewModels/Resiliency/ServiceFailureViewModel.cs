/*
 * Drives the screen shown while the background service is not running, and closes it once the
 * service becomes ready or the user starts it. Readiness arrives two ways: a state-registry event
 * handled by OnStatesChanged, and ServiceRunningStatus messages that Handle receives between
 * initialization and deactivation. Both paths close only when IsServiceStateReady is true.
 * StartService is the manual path bound to StartServiceCommand, and it also passes on the user's
 * AllowBackgroundProcesses choice.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Services.Resiliency.PopupReason;
using LorbeRel.Application.UIServices.Resiliency;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.ServiceChannelStatus;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Messages.Resiliency;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Models.Notifications;
using BrareVan.Infrastructure.Logging.Extensions;

namespace LorbeRel.Application.ViewModels.Resiliency;

public sealed class ServiceFailureViewModel : Caliburn.Micro.Screen, IDisposable
{
    private readonly ILogger<ServiceFailureViewModel> _logger;
    private readonly IEventFacade _eventFacade;
    private readonly IBackgroundProcessManager _backgroundProcessManager;
    private readonly IServiceControlManager _serviceControlManager;
    private readonly IServiceChannelStatusClient _serviceChannelStatusClient;
    private readonly IServicePopupAnalytics _popupAnalytics;

    private readonly IDisposable _statesEventBag;
    private readonly CancellationTokenSource _cts = new();

    /// <summary>
    /// Taken once in the constructor, so the report made on activation carries construction time,
    /// and every reactivation of the same instance reports that same instant.
    /// </summary>
    private readonly DateTimeOffset _requestedAt;

    /// <summary>
    /// Starts true and the view can change it; StartService and OnStatesChanged both send the
    /// current value in CloseServiceFailureScreen.
    /// </summary>
    private bool _allowBackgroundProcesses = true;

    public ServiceFailureViewModel(
        IEventFacade eventFacade,
        IBackgroundProcessManager backgroundProcessManager,
        IServiceControlManager serviceControlManager,
        ICommandFactory commandFactory,
        IStateRegistry stateRegistry,
        ILogger<ServiceFailureViewModel> logger,
        IServiceChannelStatusClient serviceChannelStatusClient,
        IServicePopupAnalytics popupAnalytics,
        TimeProvider timeProvider)
    {
        _eventFacade = eventFacade;
        _backgroundProcessManager = backgroundProcessManager;
        _serviceControlManager = serviceControlManager;
        _logger = logger;
        _serviceChannelStatusClient = serviceChannelStatusClient;
        _popupAnalytics = popupAnalytics;
        _requestedAt = timeProvider.GetUtcNow();

        StartServiceCommand = commandFactory.Create(nameof(StartServiceCommand), StartService);
        // Registers this instance with the state registry; Dispose releases the returned handle.
        _statesEventBag = stateRegistry.AutoSubscribe(this);
    }

    public IAsyncRelayCommand StartServiceCommand { get; }

    public bool AllowBackgroundProcesses
    {
        get => _allowBackgroundProcesses;
        set
        {
            if (_allowBackgroundProcesses == value)
            {
                return;
            }

            _allowBackgroundProcesses = value;
            NotifyOfPropertyChange();
        }
    }

    public void Dispose()
    {
        // Cancel must come before Dispose, because cancelling a disposed CancellationTokenSource
        // throws ObjectDisposedException; cancelling also stops a publish already running in
        // OnStatesChanged.
        _cts.Cancel();
        _cts.Dispose();
        _statesEventBag.Dispose();
    }

    [StateEvent("vpn.service.lifetime", new[] { "pid!.svc" })]
    private async Task OnStatesChanged(string key)
    {
        _logger.LogInformation("If service is ready, try close popup.");

        if (_serviceChannelStatusClient.IsServiceStateReady)
        {
            // Uses the instance token, so only Dispose can cancel this publish; the close message
            // goes out before the screen closes itself.
            await _eventFacade.PublishAsync(new CloseServiceFailureScreen(AllowBackgroundProcesses), _cts.Token);
            await TryCloseAsync();
        }
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Removed again in OnDeactivateAsync, so status messages reach Handle only while the
        // screen is between initialization and deactivation.
        _eventFacade.Subscribe<ServiceRunningStatus>(Handle);

        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(
            UIAnalyticItemType.Impression,
            "bg_process_not_running"), cancellationToken);

        // The discard drops the task and SafeIgnore receives the logger, so activation does not
        // wait for the report to finish.
        _ = _popupAnalytics.ReportServiceNotRunningShown(_requestedAt).SafeIgnore(_logger);
        await base.OnActivateAsync(cancellationToken);
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        _eventFacade.Unsubscribe<ServiceRunningStatus>(Handle);

        return Task.CompletedTask;
    }

    public async Task StartService(CancellationToken ct)
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(
            UIAnalyticItemType.Action,
            "start_process",
            "bg_process_not_running"
        ), ct);

        try
        {
            // TryStart runs on the thread pool to keep the UI thread free; a false result returns
            // quietly and leaves the screen open with no log entry.
            if (!await Task.Run(_serviceControlManager.TryStart, ct))
            {
                return;
            }

            // The background-process choice is applied only after a successful start; the close
            // message and then the screen close follow in that order.
            await _backgroundProcessManager.OnAllowBackgroundProcessesChanged(
                AllowBackgroundProcesses, ct);
            await _eventFacade.PublishAsync(new CloseServiceFailureScreen(AllowBackgroundProcesses), ct);
            await TryCloseAsync();
        }
        catch (LorbeRelCoreException ex)
        {
            // Only LorbeRelCoreException is caught, and it is logged wrapped in
            // ServiceFailureException; any other exception, including cancellation from Task.Run,
            // reaches the command.
            _logger.LogErrorReport(
                new ServiceFailureException("Failed to start service", ex),
                "Failed to start service");
        }
    }

    public async Task Handle(ServiceRunningStatus notification, CancellationToken cancellationToken)
    {
        _logger.LogInformation("Handling service status change. Status: {Status}", notification.Status);

        // Unlike OnStatesChanged, this path closes without publishing CloseServiceFailureScreen,
        // so the AllowBackgroundProcesses choice is not sent.
        if (_serviceChannelStatusClient.IsServiceStateReady)
        {
            _logger.LogInformation("Service is running. Try close popup");
            await TryCloseAsync();
        }
    }
}
