/*
 * Dashboard panel that always shows exactly two favorite-peer slots and lets the user send files
 * to the peer in a slot. LoadFavoriteDevices fills Peers from the favorites manager and pads it
 * with EmptyMeshnetDevice placeholders. It runs on activation, after FavoriteDevicesSaved stores a
 * new selection, and on every MeshnetPeersUpdated. Files picked in a dialog or dropped on a slot
 * go through Send, which publishes a SendFileMessage for the peer's IP and then shows the sent
 * state on that peer for five seconds. Interaction and analytics events are published
 * fire-and-forget.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using BrareVan.DalroFen.Entities.Sessions;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Commands;
using LorbeRel.Application.UIServices.Dashboards;
using LorbeRel.Application.UIServices.DalroFen;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.DashboardOld.Meshnet.PeerListWindow;
using LorbeRel.Application.ViewModels.DashboardOld.Messages;
using LorbeRel.Application.ViewModels.FileSharing.Messages;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using Melranex.UI.Controls.Collections;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Messages.FileSharing;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Shared;
using LorbeRel.Resources;
using LorbeRel.Core.Extensions;

namespace LorbeRel.Application.ViewModels.DashboardOld.Meshnet;

public class MeshnetFavoritePeersViewModel: Screen, IEventHandler<FavoriteDevicesSaved>, IEventHandler<MeshnetPeersUpdated>
{
    /// <summary>
    /// Fixed number of slots in Peers. Missing favorites are padded with placeholders, and
    /// favorites past the second are not shown.
    /// </summary>
    private const int MaxFavoritesCount = 2;
    private readonly IDialogService _dialogService;
    private readonly IEventFacade _eventFacade;
    private readonly IFavoriteMeshnetPeersManger _favoriteMeshnetPeersManger;
    private readonly FavoriteDevicesViewModel _favoriteDevicesViewModel;
    public IAsyncRelayCommand FileDropCommand { get; }
    public ObservableRangeCollection<MeshnetDeviceModel> Peers { get; } = new();
    /// <summary>
    /// How long a peer keeps IsFileSent set after a send.
    /// </summary>
    private readonly TimeSpan _timeFileSentInformationIsShown = TimeSpan.FromSeconds(5);

    public MeshnetFavoritePeersViewModel(
        IDialogService dialogService,
        IEventFacade eventFacade,
        FavoriteDevicesViewModel favoriteDevicesViewModel,
        ICommandFactory commandFactory,
        IFavoriteMeshnetPeersManger favoriteMeshnetPeersManger)
    {
        _dialogService = dialogService;
        _eventFacade = eventFacade;
        _favoriteDevicesViewModel = favoriteDevicesViewModel;
        _favoriteMeshnetPeersManger = favoriteMeshnetPeersManger;
        // The drop payload pairs the dropped paths (Item1) with the target slot (Item2). Item2 is
        // cast to MeshnetDeviceModel without a check, so the view has to pass a device model
        // there.
        FileDropCommand = commandFactory.Create<Tuple<string[], object?>>(nameof(FileDropCommand),
            (result, _) => DropFiles((MeshnetDeviceModel)result.Item2!, result.Item1));
    }


    protected override Task  OnActivateAsync(CancellationToken cancellationToken)
    {
        // Slots are rebuilt each time the screen activates, so they reflect the manager's current
        // favorites.
        LoadFavoriteDevices();
        return base.OnActivateAsync(cancellationToken);
    }

    public Task EmptyDeviceSelectFavoritePeers()
    {
        _eventFacade.PublishAsync(new DashboardsEmptyDevicesClicked()).SafeIgnore();
        _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "empty_device_peer_select", "dashboard_screen", null)).SafeIgnore();
        // Both selection buttons open the same modal instance. The new selection is applied later,
        // in the FavoriteDevicesSaved handler, not from this task's result.
        return _dialogService.ShowModal(_favoriteDevicesViewModel);
    }

    public Task FavoriteDevicesSelectFavoritePeers()
    {
        _eventFacade.PublishAsync(new DashboardsFavoriteDevicesClicked()).SafeIgnore();
        _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "favorite_devices_peer_select", "dashboard_screen", null)).SafeIgnore();
        return _dialogService.ShowModal(_favoriteDevicesViewModel);
    }

    public async Task SendFiles(MeshnetDeviceModel meshnetDevice)
    {
        _eventFacade.PublishAsync(new DashboardsMeshnetSendFilesClicked()).SafeIgnore();

        // With DereferenceLinks off, a selected shortcut is returned as the shortcut file's own
        // path rather than its target.
        var openFileDialog = new OpenFileDialog { Multiselect = true, DereferenceLinks = false };
        // ShowDialog returns bool?, so only an explicit OK sends. Cancel or null does nothing
        // beyond the click event.
        if (openFileDialog.ShowDialog() == true)
        {
            await Send(meshnetDevice, openFileDialog.FileNames);
        }
    }

    public async Task DropFiles(MeshnetDeviceModel meshnetDevice, string[] files)
    {
        _eventFacade.PublishAsync(new DashboardsMeshnetSendFilesDropped()).SafeIgnore();

        // A drop sends only when GetFileCount reports at least one file. Otherwise just the drop
        // event is published.
        if (files.GetFileCount() > 0)
        {
            await Send(meshnetDevice, files);
        }
    }

    public async Task ShowTransfers()
    {
        _eventFacade.PublishAsync(new DashboardsMeshnetShowTransfersClicked()).SafeIgnore();
        _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "your_transfers", "dashboard_screen", null)).SafeIgnore();
        // Unlike the analytics events, this publish is awaited, so the task completes only after
        // the history window request is delivered.
        await _eventFacade.PublishAsync(new ShowFileSharingMainWindow(new ShowFileSharingHistory()));
    }

    public async Task Handle(FavoriteDevicesSaved notification, CancellationToken cancellationToken)
    {
        // The selection is stored first so the reload below reads the new favorites.
        _favoriteMeshnetPeersManger.Set(notification.SelectedDevices);
        LoadFavoriteDevices();
        await Task.CompletedTask;
    }
    public async Task Handle(MeshnetPeersUpdated notification, CancellationToken ct)
    {
        LoadFavoriteDevices();
        await Task.CompletedTask;
    }

    private void LoadFavoriteDevices()
    {
        var favorites = _favoriteMeshnetPeersManger.GetFavoritePeers();
        // Index x takes favorites[x] if it exists, else a placeholder. With one favorite the
        // result is [favorite0, Empty]; with none, two Empty slots; with three, only the first
        // two.
        var devices = Enumerable.Range(0, MaxFavoritesCount).Select(x =>
        {
            if (favorites.Length <= x)
            {
                return new EmptyMeshnetDevice();
            }

            return favorites[x];
        }).ToArray();

        // The whole collection content is swapped in one call rather than edited slot by slot.
        Peers.ReplaceRange(devices);
    }

    private async Task Send(MeshnetDeviceModel meshnetDevice, string[] files)
    {
        _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "file_send_button", "dashboard_screen", null)).SafeIgnore();
        // Awaited, so the sent indicator only appears after the message is published.
        // NotifyFilesSent is not awaited, so Send returns while the indicator is still showing.
        await _eventFacade.PublishAsync(new SendFileMessage(meshnetDevice.DeviceIp, files, SendFileMessage.SourceType.Application));
        NotifyFilesSent(meshnetDevice).SafeIgnore();
    }

    private async Task NotifyFilesSent(MeshnetDeviceModel meshnetDevice)
    {
        // The flag is set on the model instance the slot binds to and cleared on that same
        // instance after the delay.
        meshnetDevice.IsFileSent = true;
        await Task.Delay(_timeFileSentInformationIsShown);
        meshnetDevice.IsFileSent = false;
    }
}
