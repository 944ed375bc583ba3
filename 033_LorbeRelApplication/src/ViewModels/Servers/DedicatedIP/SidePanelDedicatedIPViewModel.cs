/*
 * Drives the dedicated IP side panel: it picks which banner to show, keeps a list of dedicated IP
 * servers that can be expanded or collapsed, and decides whether the panel is visible at all.
 * Update requests, server list changes and the two feature flag changes all lead into
 * RefreshPanel. RefreshPanel asks the helper for the visible servers, the banner state and the
 * expander text, then recomputes visibility. The commands built in the constructor log analytics
 * events and then show the plan dialog, request the location step, toggle the expander or pass a
 * connect request to the helper. The helper fills the server collection; this class holds only the
 * flags and the collection the view binds to.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Messages.DedicatedIP;
using LorbeRel.Application.Messages.DedicatedIp;
using LorbeRel.Application.ViewModels.DedicatedIp.Enums;
using LorbeRel.Application.ViewModels.DedicatedIp.Helpers;
using LorbeRel.Application.ViewModels.Servers.ServerList;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Dialog;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Messages.DedicatedIp;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.ViewModels.Servers.DedicatedIP;

/// <summary>
/// Side panel that informs the user about dedicated IP and how to set it up.
/// </summary>
public class SidePanelDedicatedIPViewModel
    : Screen,
        IUiEventHandler<DedicatedIpUiUpdateRequested>,
        IUiEventHandler<ExpandDedicatedIPServerList>,
        IUiEventHandler<FcDedicatedIPNewUpsellEnabledChanged>,
        IUiEventHandler<FcDedicatedIPUpsellBannerEnabledChanged>,
        IUiEventHandler<ServerListUpdated>
{
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly IEventFacade _eventFacade;
    private readonly IDedicatedIPViewModelHelper _dedicatedIPViewModelHelper;
    /// <summary>
    /// Panel-side banner state, mapped from the helper's enum by ToBannersState; its previous value
    /// decides whether an impression is logged.
    /// </summary>
    private DedicatedIPBannersState _bannersState;
    private bool _isPanelVisible;
    private bool _isExpanderHyperlinkVisible;
    /// <summary>
    /// Passed to every helper call that fills VisibleDedicatedIPServers or builds the expander
    /// text, so it must be set before those calls.
    /// </summary>
    private bool _isServerListExpanded;
    /// <summary>
    /// Starts empty, which RefreshPanel reads as "no expander link to show".
    /// </summary>
    private string _serverListExpanderHyperlinkText = string.Empty;

    public SidePanelDedicatedIPViewModel(
        IDedicatedIPViewModelHelper dedicatedIPViewHelper,
        IAppSettingsManager appSettingsManager,
        ICommandFactory commandFactory,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        IEventFacade eventFacade)
    {
        _appSettingsManager = appSettingsManager;
        _featureConfig = featureConfig;
        _eventFacade = eventFacade;
        _dedicatedIPViewModelHelper = dedicatedIPViewHelper;
        CloseUpsellBannerCommand = commandFactory.Create("CloseUpsellBannerCommand", CloseUpsellBanner);
        UpsellBannerClickedCommand = commandFactory.Create("UpsellBannerClickedCommand", OpenBuyDialog);
        SetupBannerClickedCommand = commandFactory.Create("SetupBannerClickedCommand", NavigateToSetup);
        // This binds the CancellationToken overload of ToggleServerListExpander; the private bool
        // overload is used by the expand event.
        ExpanderClickedCommand = commandFactory.Create("ExpanderClickedCommand", ToggleServerListExpander);
        ConnectCommand = commandFactory
            .Create<ConnectToDedicatedIPParameters>("ConnectCommand", Connect);
    }

    public IAsyncRelayCommand CloseUpsellBannerCommand { get; }

    public IAsyncRelayCommand UpsellBannerClickedCommand { get; }

    public IAsyncRelayCommand SetupBannerClickedCommand { get; }

    public IAsyncRelayCommand ConnectCommand { get; }

    public IAsyncRelayCommand ExpanderClickedCommand { get; }

    /// <summary>
    /// Get-only, so the view keeps one instance; RefreshVisibleDedicatedIPServers receives this
    /// same collection together with the expanded flag.
    /// </summary>
    public BindableCollection<Server> VisibleDedicatedIPServers { get; } = new();

    public DedicatedIPBannersState BannersState
    {
        get => _bannersState;
        set
        {
            // An equal value returns early so bindings get no notification when nothing changed;
            // the setters below work the same way.
            if (_bannersState == value)
            {
                return;
            }

            _bannersState = value;
            NotifyOfPropertyChange(nameof(BannersState));
        }
    }

    public bool IsPanelVisible
    {
        get => _isPanelVisible;
        private set
        {
            if (_isPanelVisible == value)
            {
                return;
            }

            _isPanelVisible = value;
            NotifyOfPropertyChange(nameof(IsPanelVisible));
        }
    }

    public bool IsExpanderHyperlinkVisible
    {
        get => _isExpanderHyperlinkVisible;
        private set
        {
            if (_isExpanderHyperlinkVisible == value)
            {
                return;
            }

            _isExpanderHyperlinkVisible = value;
            NotifyOfPropertyChange(nameof(IsExpanderHyperlinkVisible));
        }
    }

    public bool IsServerListExpanded
    {
        get => _isServerListExpanded;
        private set
        {
            if (_isServerListExpanded == value)
            {
                return;
            }

            _isServerListExpanded = value;
            NotifyOfPropertyChange(nameof(IsServerListExpanded));
        }
    }

    public string ServerListExpanderHyperlinkText
    {
        get => _serverListExpanderHyperlinkText;
        private set
        {
            // Equals compares string contents, so recomputing identical text raises no
            // notification.
            if (Equals(_serverListExpanderHyperlinkText, value))
            {
                return;
            }

            _serverListExpanderHyperlinkText = value;
            NotifyOfPropertyChange(nameof(ServerListExpanderHyperlinkText));
        }
    }

    /// <summary>
    /// Each of these four handlers runs the same full refresh, so none of them depends on what its
    /// notification carries.
    /// </summary>
    public Task Handle(DedicatedIpUiUpdateRequested notification, CancellationToken ct)
    {
        return RefreshPanel(ct);
    }

    public Task Handle(ServerListUpdated notification, CancellationToken ct)
    {
        return RefreshPanel(ct);
    }

    public Task Handle(FcDedicatedIPNewUpsellEnabledChanged notification, CancellationToken ct)
    {
        return RefreshPanel(ct);
    }

    public Task Handle(FcDedicatedIPUpsellBannerEnabledChanged notification, CancellationToken ct)
    {
        return RefreshPanel(ct);
    }

    /// <summary>
    /// Forces the list open instead of flipping it, so repeated requests leave it expanded; the
    /// named argument selects the private bool overload.
    /// </summary>
    public Task Handle(ExpandDedicatedIPServerList notification, CancellationToken ct)
    {
        ToggleServerListExpander(toggleOn: true);
        return Task.CompletedTask;
    }

    public async Task OpenBuyDialog(CancellationToken ct)
    {
        // The click is logged fire-and-forget; only the dialog request is awaited.
        _eventFacade.PublishAndForget(
            new AnalyticsEvent(UIAnalyticItemType.Click, "choose_plan", "dip_upsell_banner"),
            ct);

        await _eventFacade.PublishAsync(
            new ModalDialogShowRequested(DialogService.OfferPlanSelect),
            ct);
    }

    public async Task CloseUpsellBanner(CancellationToken ct)
    {
        _eventFacade.PublishAndForget(
            new AnalyticsEvent(UIAnalyticItemType.Click, "close", "dip_upsell_banner"),
            ct);

        // The closed flag is saved before the banner state is requested again. Only BannersState
        // is reassigned here; panel visibility and impression analytics are recomputed only by
        // RefreshPanel.
        _appSettingsManager.Save(x => x.DedicatedIpUpsellBannerClosed = true);
        BannersState = ToBannersState(await _dedicatedIPViewModelHelper.GetBannerState());
    }

    public async Task NavigateToSetup(CancellationToken ct)
    {
        _eventFacade.PublishAndForget(
            new AnalyticsEvent(UIAnalyticItemType.Click, "dip_setup", "dip_setup_banner"),
            ct);

        await _eventFacade.PublishAsync(new DedicatedIpSelectLocationButtonClicked(), ct);
    }

    public Task ToggleServerListExpander(CancellationToken ct)
    {
        // Flips the current state: expanded becomes collapsed and the reverse.
        ToggleServerListExpander(toggleOn: !IsServerListExpanded);

        return Task.CompletedTask;
    }

    private Task ToggleServerListExpander(bool toggleOn)
    {
        // Set first because both helper calls below read it. The expander link's visibility is not
        // touched here; only RefreshPanel recomputes it.
        IsServerListExpanded = toggleOn;
        ServerListExpanderHyperlinkText =
            _dedicatedIPViewModelHelper.GetServerListExpanderHyperlinkText(IsServerListExpanded);

        _dedicatedIPViewModelHelper.RefreshVisibleDedicatedIPServers(
            IsServerListExpanded,
            VisibleDedicatedIPServers);

        return Task.CompletedTask;
    }

    /// <summary>
    /// The command completes as soon as the helper's ConnectButtonAction call returns.
    /// </summary>
    private Task Connect(ConnectToDedicatedIPParameters parameters, CancellationToken ct)
    {
        _dedicatedIPViewModelHelper.ConnectButtonAction(parameters, ct);
        return Task.CompletedTask;
    }

    private void SendBannerShownAnalytics(DedicatedIPBannersState oldBannerState, CancellationToken ct)
    {
        // Only the upsell and setup states have an impression name; Hidden maps to null and logs
        // nothing.
        var action = BannersState switch
        {
            DedicatedIPBannersState.ShowUpsell => "dip_upsell_banner",
            DedicatedIPBannersState.ShowSetup => "dip_setup_banner",
            _ => null,
        };

        // Example: Hidden to ShowUpsell logs "dip_upsell_banner"; ShowUpsell to ShowUpsell logs
        // nothing; ShowSetup to Hidden logs nothing.
        if (oldBannerState == BannersState || action is null)
        {
            return;
        }

        _eventFacade.PublishAndForget(
            new AnalyticsEvent(UIAnalyticItemType.Impression, action),
            ct);
    }

    private async Task RefreshPanel(CancellationToken ct = default)
    {
        // Servers are refreshed first because RefreshPanelVisibility reads their count at the end.
        _dedicatedIPViewModelHelper.RefreshVisibleDedicatedIPServers(
            IsServerListExpanded,
            VisibleDedicatedIPServers);

        // The old state is captured before the assignment so SendBannerShownAnalytics can tell
        // whether the banner changed.
        var oldBannerState = BannersState;
        BannersState = ToBannersState(await _dedicatedIPViewModelHelper.GetBannerState());
        SendBannerShownAnalytics(oldBannerState, ct);
        ServerListExpanderHyperlinkText =
            _dedicatedIPViewModelHelper.GetServerListExpanderHyperlinkText(IsServerListExpanded);

        // An empty text from the helper hides the expander link.
        IsExpanderHyperlinkVisible = ServerListExpanderHyperlinkText != string.Empty;

        RefreshPanelVisibility();
    }

    /// <summary>
    /// The helper names the subscriber-without-a-server case ShowServiceDetails; this panel shows
    /// its setup banner for it.
    /// </summary>
    private static DedicatedIPBannersState ToBannersState(global::LorbeRel.Application.ViewModels.DedicatedIp.DedicatedIpBannerState state) =>
        state switch
        {
            global::LorbeRel.Application.ViewModels.DedicatedIp.DedicatedIpBannerState.ShowUpsell => DedicatedIPBannersState.ShowUpsell,
            global::LorbeRel.Application.ViewModels.DedicatedIp.DedicatedIpBannerState.ShowSetup
                or global::LorbeRel.Application.ViewModels.DedicatedIp.DedicatedIpBannerState.ShowServiceDetails => DedicatedIPBannersState.ShowSetup,
            _ => DedicatedIPBannersState.Hidden
        };

    private void RefreshPanelVisibility()
    {
        // Example: with the flag on, ShowUpsell and no servers, the panel is hidden; with the flag
        // on, Hidden and two servers, it is visible; with the flag off, it is hidden whatever the
        // state.
        IsPanelVisible = _featureConfig.CurrentValue.DedicatedIPNewUpsellEnabled &&
                        (BannersState == DedicatedIPBannersState.ShowSetup
                         || VisibleDedicatedIPServers.Count > 0);
    }
}
