/*
 * Drives the screen that asks the user to restart the background service. It reports an impression
 * on activation and runs the restart on request. RestartService guards itself with
 * CanRestartService, which by Caliburn.Micro convention also enables or disables the bound action.
 * The screen closes only when the restart succeeds.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.Services.Resiliency.PopupReason;
using LorbeRel.Application.UIServices.Resiliency;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Messages.Resiliency;
using LorbeRel.Core.Models.Notifications;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.Resiliency;

public sealed class ServicePendingRestartViewModel : Caliburn.Micro.Screen
{
    private readonly ILogger<ServicePendingRestartViewModel> _logger;
    private readonly IEventFacade _eventFacade;
    private readonly IServiceControlManager _serviceControlManager;
    private readonly IServicePopupAnalytics _popupAnalytics;
    private bool _canRestartService = true;

    public ServicePendingRestartViewModel(
        IEventFacade eventFacade,
        IServiceControlManager serviceControlManager,
        ILogger<ServicePendingRestartViewModel> logger,
        IServicePopupAnalytics popupAnalytics)
    {
        _eventFacade = eventFacade;
        _serviceControlManager = serviceControlManager;
        _logger = logger;
        _popupAnalytics = popupAnalytics;
    }

    public bool CanRestartService
    {
        get => _canRestartService;
        set
        {
            if (_canRestartService == value) return;
            _canRestartService = value;
            NotifyOfPropertyChange();
        }
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(
            UIAnalyticItemType.Impression,
            "bg_process_needs_to_be_restarted"), cancellationToken);

        _ = _popupAnalytics.ReportPendingRestartShown().SafeIgnore(_logger);
        await base.OnActivateAsync(cancellationToken);
    }

    public async Task RestartService()
    {
        // The action is reported before the guard check, so a repeated click that the guard
        // rejects is still counted.
        _eventFacade.PublishAndForget(new AnalyticsEvent(
            UIAnalyticItemType.Action,
            "bg_restart_process",
            "bg_process_needs_to_be_restarted"
        ), default);

        if (!CanRestartService)
        {
            return;
        }

        try
        {
            // Cleared before the await, so a second call during the restart returns at the guard;
            // the finally block restores it whether TryRestart returns false, succeeds or throws.
            CanRestartService = false;
            if (!await _serviceControlManager.TryRestart())
            {
                return;
            }

            // Published with no argument, unlike ServiceFailureViewModel, which passes the
            // background-process choice.
            await _eventFacade.PublishAsync(new CloseServiceFailureScreen(), default);
            await TryCloseAsync();
        }
        catch (Exception e)
        {
            // Every exception is logged here and not rethrown, including failures from publishing
            // or closing.
            _logger.LogError(e, "Failed to restart service");
        }
        finally
        {
            CanRestartService = true;
        }
    }
}
