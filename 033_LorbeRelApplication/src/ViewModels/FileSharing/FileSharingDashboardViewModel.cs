/*
 * Backs the file-sharing dashboard: it follows meshnet state and DalroFen start/stop events into a
 * three-valued State, and exposes commands that publish user-journey and analytics events before
 * navigating or sending files. Files come from a file dialog, a folder dialog or a drop, and all
 * three paths go through Send. Send checks count and depth limits, then publishes a
 * SendFileMessage. Each device's IsFileSent flag is set after a send and cleared by a per-device
 * timer five seconds after the last send.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.UIServices.DalroFen;
using LorbeRel.Application.ViewModels.FileSharing.Events;
using LorbeRel.Application.ViewModels.FileSharing.Messages;
using LorbeRel.Application.ViewModels.Meshnet.Extensions;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Messages.FileSharing;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Shared;
using Timer = System.Timers.Timer;

namespace LorbeRel.Application.ViewModels.FileSharing;

public class FileSharingDashboardViewModel : Caliburn.Micro.Screen,
    IEventHandler<MeshnetStateEvent>,
    IEventHandler<DalroFenStarted>,
    IEventHandler<DalroFenStopped>
{
    private readonly IEventFacade _eventFacade;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly IMeshnetStateController _meshnetStateController;
    private readonly IMeshnetAvailabilityChecker _availabilityChecker;
    /// <summary>
    /// One timer per device Identifier; an entry is removed when its timer fires, so a later send
    /// creates a new one.
    /// </summary>
    private readonly Dictionary<string, Timer> _sendTimers = new();
    /// <summary>
    /// How long a device keeps IsFileSent true after its most recent send.
    /// </summary>
    private readonly TimeSpan _timeFileSentInformationIsShown = TimeSpan.FromSeconds(5);
    /// <summary>
    /// This field and _isDalroFenRunning are the only inputs to GetState; each is set by an event
    /// handler below.
    /// </summary>
    private MeshnetState _meshnetState;
    private bool _isDalroFenRunning;
    private bool _isAvailable;
    /// <summary>
    /// Recomputed on every read from the two inputs; the handlers raise a change notification for
    /// it after each update.
    /// </summary>
    public bool? State => GetState();

    public bool IsAvailable
    {
        get => _isAvailable;
        // Skips the notification when the value is unchanged, so repeated activations with the
        // same result raise nothing.
        private set
        {
            if (_isAvailable == value)
            {
                return;
            }

            _isAvailable = value;
            NotifyOfPropertyChange(nameof(IsAvailable));
        }
    }

    public FileSharingDashboardRecentDevices Devices { get; }

    public IAsyncRelayCommand TurnOnMeshnetCommand { get; }

    public IAsyncRelayCommand NavigateToFileSharingDeviceViewCommand { get; }

    public IAsyncRelayCommand NavigateToFileSharingHistoryViewCommand { get; }

    public IAsyncRelayCommand NavigateToMeshnetLinkDeviceViewCommand { get; }

    public IAsyncRelayCommand SendFilesCommand { get; }

    public IAsyncRelayCommand SendFolderCommand { get; }

    public IAsyncRelayCommand DropFilesCommand { get; }

    public FileSharingDashboardViewModel(
        ICommandFactory commandFactory,
        IEventFacade eventFacade,
        FileSharingDashboardRecentDevices devices,
        IMessageBoxesHandler messageBoxesHandler,
        IMeshnetStateController meshnetStateController,
        IMeshnetAvailabilityChecker availabilityChecker)
    {
        _eventFacade = eventFacade;
        _messageBoxesHandler = messageBoxesHandler;
        _meshnetStateController = meshnetStateController;
        _availabilityChecker = availabilityChecker;
        Devices = devices;
        // Can execute only when State is false, so it is unavailable both while running and in the
        // mixed (null) state; State is the property passed to Observe.
        TurnOnMeshnetCommand = commandFactory
            .Create("TurnOnMeshnetCommand", TurnOnMeshnet, () => State is false)
            .Observe(this, x => x.State);
        NavigateToFileSharingDeviceViewCommand = commandFactory
            .Create("NavigateToFileSharingDeviceViewCommand", NavigateToFileSharingDeviceView);
        NavigateToFileSharingHistoryViewCommand = commandFactory
            .Create("NavigateToFileSharingHistoryViewCommand", NavigateToFileSharingHistoryView);
        NavigateToMeshnetLinkDeviceViewCommand = commandFactory
            .Create("NavigateToMeshnetLinkDeviceViewCommand", NavigateToMeshnetLinkDeviceView);
        SendFilesCommand = commandFactory
            .Create<MeshnetDeviceModel>("SendFilesCommand", SendFiles);
        SendFolderCommand = commandFactory
            .Create<MeshnetDeviceModel>("SendFolderCommand", SendFolder);
        // The drop argument pairs the dropped paths (Item1) with the target device (Item2); an
        // Item2 of another type makes the cast throw.
        DropFilesCommand = commandFactory
            .Create<Tuple<string[], object>>(
                "DropFilesCommand",
                (result, ct) => DropFiles((MeshnetDeviceModel)result.Item2, result.Item1, ct));
    }

    /// <summary>
    /// Availability is recomputed on each activation and needs both checks to pass.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        IsAvailable = _availabilityChecker.ShouldMeshnetBeShown() && _availabilityChecker.IsFileSharingAvailable();
    }

    /// <summary>
    /// Each handler updates one of the two state inputs and then notifies that State may have
    /// changed.
    /// </summary>
    public Task Handle(MeshnetStateEvent notification, CancellationToken cancellationToken)
    {
        _meshnetState = notification.State;
        NotifyOfPropertyChange(() => State);
        return Task.CompletedTask;
    }

    public Task Handle(DalroFenStarted notification, CancellationToken cancellationToken)
    {
        _isDalroFenRunning = true;
        NotifyOfPropertyChange(() => State);
        return Task.CompletedTask;
    }

    public Task Handle(DalroFenStopped notification, CancellationToken cancellationToken)
    {
        _isDalroFenRunning = false;
        NotifyOfPropertyChange(() => State);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The journey event is fire-and-forget. When meshnet is deprecated, the meshnet window is
    /// shown instead, and neither the turn-on analytics event nor Start is reached.
    /// </summary>
    private async Task TurnOnMeshnet(CancellationToken ct)
    {
        _eventFacade
            .PublishAsync(new DashboardsMeshnetTurnOnClicked(), ct)
            .SafeIgnore();
        if (await _availabilityChecker.IsMeshnetDeprecated())
        {
            await _eventFacade.PublishAsync(new ShowMeshnetMainWindow(), ct);
            return;
        }

        _eventFacade.PublishAsync(new AnalyticsEvent(
                UIAnalyticItemType.Button,
                "meshnet_turn_on",
                "dashboard_screen"),
            ct).SafeIgnore();
        await _meshnetStateController.Start(userRequested: true, "dashboard_screen");
    }

    private async Task NavigateToFileSharingHistoryView(CancellationToken ct)
    {
        _eventFacade
            .PublishAsync(new DashboardsMeshnetShowTransfersClicked(), ct)
            .SafeIgnore();

        _eventFacade
            .PublishAsync(new AnalyticsEvent(
                    UIAnalyticItemType.Button,
                    "all_transfers",
                    "dashboard_screen"),
                ct)
            .SafeIgnore();

        await _eventFacade
            .PublishAsync(
                new ShowFileSharingMainWindow(new ShowFileSharingHistory()),
                ct);
    }

    private async Task NavigateToFileSharingDeviceView(CancellationToken ct)
    {
        _eventFacade
            .PublishAsync(new DashboardsMeshnetStartNewTransferClicked(), ct)
            .SafeIgnore();

        _eventFacade
            .PublishAsync(new AnalyticsEvent(
                    UIAnalyticItemType.Button,
                    "start_new_transfer",
                    "dashboard_screen"),
                ct)
            .SafeIgnore();

        await _eventFacade.PublishAsync(new ShowFileSharingMainWindow(), ct);
    }

    private async Task NavigateToMeshnetLinkDeviceView(CancellationToken ct)
    {
        // Registers the link-device window with a predicate that accepts any
        // ShowMeshnetMainWindow, and awaits that registration before publishing the main window on
        // the next line.
        await _eventFacade.PublishAfter(
            (ShowMeshnetMainWindow s) => true,
            new ShowMeshnetLinkDeviceWindow());

        await _eventFacade.PublishAsync(new ShowMeshnetMainWindow(), ct);
    }

    private async Task SendFiles(MeshnetDeviceModel meshnetDevice, CancellationToken ct)
    {
        _eventFacade
            .PublishAsync(new DashboardsMeshnetSendFilesClicked(), ct)
            .SafeIgnore();

        // Multiple selection is allowed, and with DereferenceLinks off, shortcut files are
        // returned as their own paths rather than their targets.
        var dialog = new Microsoft.Win32.OpenFileDialog
        {
            Multiselect = true,
            DereferenceLinks = false
        };

        // ShowDialog returns a nullable bool; cancelling or closing gives false or null, and
        // nothing is sent.
        if (dialog.ShowDialog() == true)
        {
            await Send(meshnetDevice, dialog.FileNames, "file_send_button", ct);
        }
    }

    private async Task SendFolder(MeshnetDeviceModel meshnetDevice, CancellationToken ct)
    {
        _eventFacade
            .PublishAsync(new DashboardsMeshnetSendFilesDropped(), ct)
            .SafeIgnore();

        var dialog = new Microsoft.Win32.OpenFolderDialog();
        var dialogResult = dialog.ShowDialog();
        // FolderName is read after the dialog closes and is only used when the result is true and
        // the name is non-empty.
        var folderName = dialog.FolderName;

        if (dialogResult == true && !string.IsNullOrEmpty(folderName))
        {
            await Send(meshnetDevice, new[] { folderName }, "folder_send_button", ct);
        }
    }

    private async Task DropFiles(MeshnetDeviceModel meshnetDevice, string[] files, CancellationToken ct)
    {
        _eventFacade
            .PublishAsync(new DashboardsMeshnetSendFilesDropped(), ct)
            .SafeIgnore();

        // Sends only when GetFileCount reports at least one file; otherwise only the journey event
        // has been published.
        if (files.GetFileCount() > 0)
        {
            await Send(meshnetDevice, files, "file_send_button", ct);
        }
    }

    /// <summary>
    /// Shared sending path for dialog, folder and drop; analyticSource is the button label logged
    /// for the caller.
    /// </summary>
    private async Task Send(
        MeshnetDeviceModel meshnetDevice,
        string[] files,
        string analyticSource,
            CancellationToken ct)
    {
        _eventFacade
            .PublishAsync(new AnalyticsEvent(
                    UIAnalyticItemType.Button,
                    analyticSource,
                    "dashboard_screen"),
                ct)
            .SafeIgnore();

        // When the paths fail the count-and-depth check, an OK dialog is shown and the method
        // returns without publishing SendFileMessage or marking the device.
        if (!files.IsValidCountAndDepth())
        {
            // Yielding makes the dialog code run as a later continuation instead of synchronously
            // within the command call.
            await Task.Yield();
            await _messageBoxesHandler.ShowOkDialog(
                TranslationKeys.MeshnetFilesLimitTitle.GetEnumValue(),
                TranslationKeys.MeshnetFilesLimitDescription.GetEnumValue(),
                TranslationKeys.TitleButtonOk.GetEnumValue());
            return;
        }

        // The send message carries the device IP, the selected paths and the Application source,
        // and it is awaited before the device is marked as sent.
        await _eventFacade.PublishAsync(
            new SendFileMessage(
                meshnetDevice.DeviceIp,
                files,
                SendFileMessage.SourceType.Application),
            ct);

        NotifyFilesSent(meshnetDevice);
    }

    /// <summary>
    /// A repeat send to the same device stops and restarts its existing timer, so with sends at 0 s
    /// and 3 s, IsFileSent stays true until 8 s. When the timer fires, its handler removes the
    /// dictionary entry, disposes the timer and clears the flag.
    /// </summary>
    private void NotifyFilesSent(MeshnetDeviceModel meshnetDevice)
    {
        if (!_sendTimers.TryGetValue(meshnetDevice.Identifier, out var timer))
        {
            timer = new Timer(_timeFileSentInformationIsShown.TotalMilliseconds);
            timer.Elapsed += (_, _) =>
            {
                _sendTimers.Remove(meshnetDevice.Identifier);
                timer.Dispose();
                meshnetDevice.IsFileSent = false;
            };

            _sendTimers.Add(meshnetDevice.Identifier, timer);
        }

        timer.Stop();
        timer.Start();
        meshnetDevice.IsFileSent = true;
    }

    /// <summary>
    /// Returns true only for Started with DalroFen running, and false only for Stopped with it not
    /// running. Any mix, such as Started while DalroFen is stopped, gives null.
    /// </summary>
    private bool? GetState()
    {
        var isStarted = _meshnetState is MeshnetState.Started && _isDalroFenRunning;
        var isStopped = _meshnetState is MeshnetState.Stopped && !_isDalroFenRunning;

        if (isStarted)
        {
            return true;
        }

        if (isStopped)
        {
            return false;
        }

        return null;
    }
}
