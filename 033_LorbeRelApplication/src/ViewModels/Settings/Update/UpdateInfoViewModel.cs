/*
 * Tracks update events to decide whether the update info bar shows and which dialog opens when it
 * is clicked. Each update handler makes the bar visible and records an UpdateInfoType. A launch
 * after an update hides the bar. The view model listens to its own property changes and publishes
 * an UpdateInfoBarVisibilityChanged event on the UI thread each time visibility really changes.
 * UpdateClicked shows the dialog for the last recorded type.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.UIServices.Update;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Updates;
using BrareVan.Communication.InProcess;
using LorbeRel.Shared;
using MediatR;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Application.ViewModels.Settings.Update;

public class UpdateInfoViewModel : Screen,
    LorbeRel.Core.Interfaces.Messaging.IEventHandler<AppLaunchedAfterUpdate>,
    BrareVan.Communication.InProcess.IEventHandler<AppLaunchedAfterUpdate>,
    INotificationHandler<AppLaunchedAfterUpdate>,
    LorbeRel.Core.Interfaces.Messaging.IEventHandler<UpdateInstalled>,
    BrareVan.Communication.InProcess.IEventHandler<UpdateInstalled>,
    INotificationHandler<UpdateInstalled>,
    LorbeRel.Core.Interfaces.Messaging.IEventHandler<SystemRebootRequiredByUpdater>,
    BrareVan.Communication.InProcess.IEventHandler<SystemRebootRequiredByUpdater>,
    INotificationHandler<SystemRebootRequiredByUpdater>,
    LorbeRel.Core.Interfaces.Messaging.IEventHandler<AppShutdownRequestedForUpdate>,
    BrareVan.Communication.InProcess.IEventHandler<AppShutdownRequestedForUpdate>,
    INotificationHandler<AppShutdownRequestedForUpdate>,
    LorbeRel.Core.Interfaces.Messaging.IEventHandler<AppShutdownRequestedFromSandbox>,
    BrareVan.Communication.InProcess.IEventHandler<AppShutdownRequestedFromSandbox>,
    INotificationHandler<AppShutdownRequestedFromSandbox>
{
    /// <summary>
    /// This field keeps its last value after AppLaunchedAfterUpdate hides the bar. Before any
    /// handler runs, it holds the enum's default.
    /// </summary>
    private UpdateInfoType _updateInfoType;
    private readonly ILogger<UpdateInfoViewModel> _log;
    private readonly IUpdateInfoDialogManager _updateInfoDialogManager;
    private readonly LorbeRel.Core.Interfaces.IEventFacade _eventFacade;
    private bool _isUpdateInfoBarVisible;

    public UpdateInfoViewModel(
        IUpdateInfoDialogManager updateInfoDialogManager,
        LorbeRel.Core.Interfaces.IEventFacade eventFacade,
        ILogger<UpdateInfoViewModel> log)
    {
        _updateInfoDialogManager = updateInfoDialogManager;
        _eventFacade = eventFacade;
        _log = log;

        // Subscribing to its own event means each visibility change also goes out as an
        // application event.
        PropertyChanged += OnPropertyChanged;
    }

    public bool IsUpdateInfoBarVisible
    {
        get => _isUpdateInfoBarVisible;
        set
        {
            // Because of this guard, several update events in a row while the bar is already
            // visible publish only one visibility event.
            if (_isUpdateInfoBarVisible == value)
            {
                return;
            }

            _isUpdateInfoBarVisible = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Async void cannot report to a caller, so the try/catch logs failures and keeps them from
    /// escaping the event.
    /// </summary>
    private async void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        try
        {
            if (e.PropertyName == nameof(IsUpdateInfoBarVisible))
            {
                await _eventFacade.PublishOnUIThreadAsync(
                    new UpdateInfoBarVisibilityChanged(IsUpdateInfoBarVisible));
            }
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to handle {property} changes", e.PropertyName);
        }
    }

    public Task UpdateClicked() => _updateInfoDialogManager.ShowDialog(_updateInfoType);

    public Task Handle(AppLaunchedAfterUpdate notification, CancellationToken cancellationToken)
    {
        IsUpdateInfoBarVisible = false;
        return Task.CompletedTask;
    }

    public Task Handle(UpdateInstalled notification, CancellationToken cancellationToken)
    {
        // Visibility is set before the type. The published event carries only the visibility flag,
        // so this order does not change its content.
        IsUpdateInfoBarVisible = true;
        _updateInfoType = UpdateInfoType.UpdateInstalled;
        return Task.CompletedTask;
    }

    public Task Handle(SystemRebootRequiredByUpdater notification, CancellationToken cancellationToken)
    {
        IsUpdateInfoBarVisible = true;
        // Only exit code 3010 gives SystemRebootRequiredByUpdater. Every other code, 0 included,
        // gives SystemRebootRequiredByUpdaterNoForce.
        _updateInfoType = notification.ExitCode == 3010
            ? UpdateInfoType.SystemRebootRequiredByUpdater
            : UpdateInfoType.SystemRebootRequiredByUpdaterNoForce;
        return Task.CompletedTask;
    }

    public Task Handle(AppShutdownRequestedForUpdate notification, CancellationToken cancellationToken)
    {
        IsUpdateInfoBarVisible = true;
        _updateInfoType = UpdateInfoType.AppShutdownRequested;
        return Task.CompletedTask;
    }

    public Task Handle(AppShutdownRequestedFromSandbox notification, CancellationToken cancellationToken)
    {
        IsUpdateInfoBarVisible = true;
        _updateInfoType = UpdateInfoType.AppShutdownRequestedFromSandbox;
        return Task.CompletedTask;
    }
}
