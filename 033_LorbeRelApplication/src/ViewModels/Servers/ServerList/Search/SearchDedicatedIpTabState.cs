/*
 * Keeps the dedicated IP banner state for a search tab and turns banner clicks into published
 * events. Three event handlers, for a UI update request, an upsell banner flag change and a server
 * list update, all call Refresh. Refresh asks the helper for the current banner state and raises
 * PropertyChanged so a bound view redraws. The two commands are built in the constructor, and each
 * publishes an analytics event and then a click event through the event facade without waiting for
 * either.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Messages.DedicatedIP;
using LorbeRel.Application.ViewModels.DedicatedIp;
using LorbeRel.Application.ViewModels.DedicatedIp.Helpers;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Messages.DedicatedIp;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Search;

public class SearchDedicatedIpTabState : INotifyPropertyChanged,
    IEventHandler<DedicatedIpUiUpdateRequested>,
    IEventHandler<FcDedicatedIPUpsellBannerEnabledChanged>,
    IEventHandler<ServerListUpdated>
{
    public event PropertyChangedEventHandler? PropertyChanged;

    private readonly IEventFacade _eventFacade;
    private readonly IDedicatedIPViewModelHelper _dedicatedIPViewModelHelper;
    /// <summary>
    /// Backing field for BannersState; it is written only through the property so that change
    /// notifications fire.
    /// </summary>
    private DedicatedIpBannerState _bannersState;

    public IAsyncRelayCommand UpsellBannerClickedCommand { get; }

    public IAsyncRelayCommand SetupBannerClickedCommand { get; }

    public DedicatedIpBannerState BannersState
    {
        get => _bannersState;
        set
        {
            // Assigning an equal state returns early, so bindings are told only about real
            // changes.
            if (_bannersState == value)
            {
                return;
            }

            _bannersState = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BannersState)));
        }
    }

    public SearchDedicatedIpTabState(
        IDedicatedIPViewModelHelper dedicatedIPViewHelper,
        ICommandFactory commandFactory,
        IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
        _dedicatedIPViewModelHelper = dedicatedIPViewHelper;

        // The command factory receives each command's name as a string together with the method it
        // runs.
        UpsellBannerClickedCommand = commandFactory.Create("UpsellBannerClickedCommand", OpenPurchasePage);
        SetupBannerClickedCommand = commandFactory.Create("SetupBannerClickedCommand", NavigateToSetup);
    }

    /// <summary>
    /// Refresh is returned rather than awaited here, so the caller's task finishes when the new
    /// banner state is stored.
    /// </summary>
    public Task Handle(DedicatedIpUiUpdateRequested notification, CancellationToken ct)
    {
        return Refresh();
    }

    public Task Handle(ServerListUpdated notification, CancellationToken ct)
    {
        return Refresh();
    }

    public Task Handle(FcDedicatedIPUpsellBannerEnabledChanged notification, CancellationToken ct)
    {
        return Refresh();
    }

    public Task OpenPurchasePage(CancellationToken ct)
    {
        // The analytics event goes out before the buy click event; both are fire-and-forget, so
        // the method returns a completed task at once.
        _eventFacade.PublishAndForget(
            new AnalyticsEvent(global::LorbeRel.Core.Enums.UIAnalyticItemType.Button, "learn_more", "search_dip", null), ct);

        _eventFacade.PublishAndForget(new DedicatedIpBuyButtonClicked(), ct);
        return Task.CompletedTask;
    }

    public Task NavigateToSetup(CancellationToken ct)
    {
        // Mirrors OpenPurchasePage but with a different analytics item name and the location
        // selection click event.
        _eventFacade.PublishAndForget(
            new AnalyticsEvent(global::LorbeRel.Core.Enums.UIAnalyticItemType.Button, "banner_dip_choose_location", "search_dip", null), ct);
        _eventFacade.PublishAndForget(new DedicatedIpSelectLocationButtonClicked(), ct);
        return Task.CompletedTask;
    }

    private async Task Refresh()
    {
        BannersState = await _dedicatedIPViewModelHelper.GetBannerState();
        // Raised again after the setter, so listeners hear of a refresh even when the state is
        // unchanged, and twice when it differs.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BannersState)));
    }
}
