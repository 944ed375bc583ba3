/*
 * Tracks which meshnet banner the search tab shows, and turns banner clicks into navigation
 * messages. A state event carries the new meshnet state directly, while a peers update makes it
 * query the state controller. Either way, Refresh(MeshnetState) combines the state with the
 * device-list count. A disabled meshnet gives ShowInfo, enabled with no devices gives
 * ShowLinkDevices, and enabled with devices gives Hidden. Each click publishes an analytics event
 * and then messages that open meshnet windows and clear the search.
 */
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Application.Messages.Search;
using LorbeRel.Application.ViewModels.Meshnet.Enums;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Search;

public class SearchMeshnetTabState : INotifyPropertyChanged, IEventHandler<MeshnetStateEvent>, IEventHandler<MeshnetPeersUpdated>
{
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetStateController _meshnetStateController;
    private readonly SearchMeshnetDeviceListProvider _meshnetDeviceListProvider;

    /// <summary>
    /// Starts as ShowInfo until the first refresh, the same value that any non-Enabled meshnet
    /// state produces.
    /// </summary>
    public MeshnetBannersState BannersState { get; set; } = MeshnetBannersState.ShowInfo;

    public IAsyncRelayCommand InfoBannerClickedCommand { get; }
    public IAsyncRelayCommand LinkDevicesBannerClickedCommand { get; }
    public IAsyncRelayCommand ManageDevicesCommand { get; }

    public event PropertyChangedEventHandler? PropertyChanged;

    public SearchMeshnetTabState(ICommandFactory commandFactory,
        IEventFacade eventFacade,
        IMeshnetStateController meshnetStateController,
        SearchMeshnetDeviceListProvider meshnetDeviceListProvider)
    {
        _eventFacade = eventFacade;
        _meshnetStateController = meshnetStateController;
        _meshnetDeviceListProvider = meshnetDeviceListProvider;

        InfoBannerClickedCommand = commandFactory.Create(nameof(InfoBannerClickedCommand), OnInfoBannerClicked);
        LinkDevicesBannerClickedCommand = commandFactory.Create(nameof(LinkDevicesBannerClickedCommand), OnLinkDevicesBannerClicked);
        ManageDevicesCommand = commandFactory.Create(nameof(ManageDevicesCommand), OnManageDevicesClicked);
    }

    public Task Handle(MeshnetStateEvent notification, CancellationToken ct)
    {
        Refresh(notification.State);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The peers message carries no meshnet state, so this handler awaits the controller lookup,
    /// unlike the state-event handler above.
    /// </summary>
    public Task Handle(MeshnetPeersUpdated notification, CancellationToken ct)
    {
        return Refresh();
    }

    public Task OnInfoBannerClicked(CancellationToken ct)
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.ButtonClick, "turn_on", "search_meshnet"), ct);
        NavigateToMeshnet();
        return Task.CompletedTask;
    }

    public Task OnManageDevicesClicked(CancellationToken ct)
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.ButtonClick, "manage_devices", "search_meshnet"), ct);
        NavigateToMeshnet();
        return Task.CompletedTask;
    }

    public Task OnLinkDevicesBannerClicked(CancellationToken ct)
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.ButtonClick, "link_device", "search_meshnet"), ct);
        NavigateToLinkDevices();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Publishes three messages in this order: meshnet main window, link-device window, then clear
    /// search. None of them is awaited, so the click returns without waiting on their handlers.
    /// </summary>
    private void NavigateToLinkDevices()
    {
        _eventFacade.PublishAndForget(new ShowMeshnetMainWindow());
        _eventFacade.PublishAndForget(new ShowMeshnetLinkDeviceWindow());
        _eventFacade.PublishAndForget(new ClearAndDeactivateSearch());
    }

    private void NavigateToMeshnet()
    {
        _eventFacade.PublishAndForget(new ShowMeshnetMainWindow());
        _eventFacade.PublishAndForget(new ClearAndDeactivateSearch());
    }

    private async Task Refresh()
    {
        Refresh(await _meshnetStateController.GetMeshnetState());
    }

    private void Refresh(MeshnetState meshnetState)
    {
        // Any state other than Enabled counts as off and leads to ShowInfo, whatever the device
        // count.
        var enabled = meshnetState == MeshnetState.Enabled;
        // The count is read at refresh time. Enabled with 3 devices gives Hidden, Enabled with 0
        // gives ShowLinkDevices, and any other state with 3 devices gives ShowInfo.
        var currentItemCount = _meshnetDeviceListProvider.Source.Count;

        BannersState = enabled
            ? (currentItemCount > 0
                ? MeshnetBannersState.Hidden
                : MeshnetBannersState.ShowLinkDevices)
            : MeshnetBannersState.ShowInfo;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BannersState)));
    }
}
