/*
 * Reacts to service running-status events by deciding whether to show a pending-restart modal, a
 * failure modal or nothing. Handle checks, in order: a restart in progress, background processes
 * closing, a PendingRestart status that is not running, a ready service channel, and a running
 * status. Only a status that passes every check opens the failure modal. Neither modal is awaited,
 * so the handler always returns a completed task at once.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.ServiceChannelStatus;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Status;

namespace LorbeRel.Application.UIServices.Resiliency;

public sealed class ServiceStatusModalHandler : IEventHandler<ServiceRunningStatus>
{
    // Make sure that .Name value is the same as view model name in WPF project
    private const string ServiceFailureViewModelName = nameof(LorbeRel.Application.ViewModels.Resiliency.ServiceFailureViewModel);
    private const string ServicePendingRestartViewModelName =
        nameof(LorbeRel.Application.ViewModels.Resiliency.ServicePendingRestartViewModel);
    
    private readonly IDialogService _dialogService;
    private readonly IServiceHealthChecker _serviceHealthChecker;
    private readonly IBackgroundProcessManager _backgroundProcessManager;
    private readonly ILogger<ServiceStatusModalHandler> _logger;
    private readonly IServiceChannelStatusClient _serviceChannelStatusClient;

    public ServiceStatusModalHandler(
        IDialogService dialogService,
        IServiceHealthChecker serviceHealthChecker,
        IBackgroundProcessManager backgroundProcessManager,
        ILogger<ServiceStatusModalHandler> logger,
        IServiceChannelStatusClient serviceChannelStatusClient)
    {
        _dialogService = dialogService;
        _serviceHealthChecker = serviceHealthChecker;
        _backgroundProcessManager = backgroundProcessManager;
        _logger = logger;
        _serviceChannelStatusClient = serviceChannelStatusClient;
    }

    public Task Handle(ServiceRunningStatus message, CancellationToken cancellationToken)
    {
        _logger.LogDebug("Handling ServiceRunningStatus: {status}", message.Status);

        // Status changes while a restart is under way are ignored entirely, including
        // PendingRestart.
        if (_serviceHealthChecker.ServiceIsRestarting)
        {
            _logger.LogDebug("Service is restarting. Skipping service status change.");
            return Task.CompletedTask;
        }

        // Status changes are also ignored while background processes are closing, so no popup
        // appears during that shutdown.
        if (_backgroundProcessManager.IsBackgroundProcessesClosing)
        {
            _logger.LogDebug("Background processes are closing. Don't show failure popup.");
            return Task.CompletedTask;
        }

        var isRunning = message.Status.IsRunning();

        // This check comes before the ready-channel test, so a pending restart shows its popup
        // even when the service channel reports ready.
        if (message.Status == ServiceStatus.PendingRestart && !isRunning)
        {
            _logger.LogInformation("Handling service status change: PendingRestart. Showing pending popup");
            // The dialog task is discarded rather than awaited, so the event handler does not wait
            // while the modal is open.
            _ = _dialogService.ShowModal(ServicePendingRestartViewModelName).SafeIgnore(_logger);
            return Task.CompletedTask;
        }

        // A ready service channel outranks the reported status, so no failure popup appears even
        // for a status that is not running.
        if (_serviceChannelStatusClient.IsServiceStateReady)
        {
            _logger.LogDebug("Service is ready. Don't show failure popup.");
            return Task.CompletedTask;
        }

        if (isRunning)
        {
            _logger.LogDebug("Service is running. Don't show failure popup.");
            return Task.CompletedTask;
        }

        _logger.LogInformation("Handling service status change: {Status}. Showing failure popup", message.Status);
        // Reached only for a status that is not running while the channel is not ready and no
        // restart or background shutdown is in progress.
        _ = _dialogService.ShowModal(ServiceFailureViewModelName).SafeIgnore();
        return Task.CompletedTask;
    }
}
