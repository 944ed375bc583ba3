/*
 * Tracks which dedicated-server banner the search tab shows, and opens the upsell, setup or manage
 * web page when one of its commands runs. Refresh asks the helper for the banner state and raises
 * PropertyChanged. It runs when a DedicatedServerListUpdated event arrives and when the tab is
 * shown. OnShown refreshes before it sends the "shown" analytics event, so the event reports the
 * current state. Each navigation method records a button click, wraps the configured URL with the
 * trust-pass provider, localizes the result and opens it in the browser.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using LorbeRel.Application.Commands;
using LorbeRel.Application.ViewModels.DedicatedServers;
using LorbeRel.Application.ViewModels.DedicatedServers.Helpers;
using LorbeRel.Application.UIServices.Localization;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.TrustPass;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Search;

public class SearchDedicatedServerTabState : INotifyPropertyChanged, IEventHandler<DedicatedServerListUpdated>
{
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly IBridaLiaAnalytics _analytics;

    private readonly IDedicatedServerViewModelHelper _dedicatedServerViewModelHelper;
    private readonly IBrowser _browser;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    /// <summary>
    /// Read through CurrentValue on every click, so a reloaded configuration changes the next URL
    /// opened without recreating this object.
    /// </summary>
    private readonly IOptionsMonitor<DedicatedServerSettings> _upsellConfig;
    private readonly ILogger<SearchDedicatedServerTabState> _logger;

    public event PropertyChangedEventHandler? PropertyChanged;

    public IAsyncRelayCommand UpsellBannerClickedCommand { get; }
    public IAsyncRelayCommand SetupBannerClickedCommand { get; }
    public IAsyncRelayCommand ManageCommand { get; }

    /// <summary>
    /// Has no change notification of its own; anything bound to it depends on PropertyChanged
    /// raised when Refresh runs.
    /// </summary>
    public DedicatedServerBannerState BannersState { get; set; }

    public SearchDedicatedServerTabState(IDedicatedServerViewModelHelper dedicatedServerViewModelHelper,
        ICommandFactory commandFactory,
        IBrowser browser,
        ITrustPassUrlProvider trustPassUrlProvider,
        IOptionsMonitor<DedicatedServerSettings> upsellConfig,
        ILogger<SearchDedicatedServerTabState> logger,
        ILocalizedUrlProvider localizedUrlProvider,
        IBridaLiaAnalytics analytics)
    {
        _localizedUrlProvider = localizedUrlProvider;
        _analytics = analytics;

        _dedicatedServerViewModelHelper = dedicatedServerViewModelHelper;
        _browser = browser;
        _trustPassUrlProvider = trustPassUrlProvider;
        _upsellConfig = upsellConfig;
        _logger = logger;

        // Built once per instance; each command delegates to one of the page-opening methods
        // below, and the command factory receives the command's own name.
        UpsellBannerClickedCommand = commandFactory.Create(nameof(UpsellBannerClickedCommand), NavigateToUpsellUrl);
        SetupBannerClickedCommand = commandFactory.Create(nameof(SetupBannerClickedCommand), NavigateToSetup);
        ManageCommand = commandFactory.Create(nameof(ManageCommand), OnManageClicked);
    }

    /// <summary>
    /// Event-bus entry point: recomputes the banner state synchronously and returns an already
    /// completed task.
    /// </summary>
    public Task Handle(DedicatedServerListUpdated notification, CancellationToken ct)
    {
        Refresh();

        return Task.CompletedTask;
    }

    public async Task NavigateToUpsellUrl(CancellationToken ct)
    {
        _analytics.ButtonClicked("search_banner_dedicated_server_upsell", "learn_more", value: null);

        _logger.LogDebug("Opening Dedicated server upsell link from banner.");

        // The URL is built in a fixed order: configured URL, then trust-pass wrapping, then
        // localization, then the browser. If the awaited trust-pass call throws, the browser is
        // never opened.
        var trustPassedUrl = await _trustPassUrlProvider.GetUrlWithTrustPass(_upsellConfig.CurrentValue.DedicatedServerUpsellUrl);
        var localizedTrustPassUrl = _localizedUrlProvider.Localize(trustPassedUrl);
        await _browser.Open(localizedTrustPassUrl.ToString());
    }

    public async Task NavigateToSetup(CancellationToken ct)
    {
        _analytics.ButtonClicked("search_banner_dedicated_server_finish_setup", "finish_setup", value: null);

        _logger.LogDebug("Opening Dedicated server setup link from banner.");

        var trustPassedUrl = await _trustPassUrlProvider.GetUrlWithTrustPass(_upsellConfig.CurrentValue.DedicatedServerSetupUrl);
        var localizedTrustPassUrl = _localizedUrlProvider.Localize(trustPassedUrl);
        await _browser.Open(localizedTrustPassUrl.ToString());
    }

    /// <summary>
    /// Refresh must run first because SendBannerShownAnalytics reads BannersState; reversing the
    /// two would report the state left over from the previous refresh.
    /// </summary>
    public async Task OnShown(CancellationToken ct)
    {
        Refresh();
        await SendBannerShownAnalytics(ct);
    }

    private async Task OnManageClicked(CancellationToken ct)
    {
        _logger.LogDebug("Opening Dedicated server manage link from banner.");

        _analytics.ButtonClicked("search_dedicated_server", "manage_server", value: null);

        var trustPassedUrl = await _trustPassUrlProvider.GetUrlWithTrustPass(_upsellConfig.CurrentValue.DedicatedServerManageUrl);
        var localizedTrustPassUrl = _localizedUrlProvider.Localize(trustPassedUrl);
        await _browser.Open(localizedTrustPassUrl.ToString());
    }

    /// <summary>
    /// Only ShowUpsell and ShowSetup produce a "shown" event; any other banner state sends nothing.
    /// </summary>
    private Task SendBannerShownAnalytics(CancellationToken ct)
    {
        switch (BannersState)
        {
            case DedicatedServerBannerState.ShowUpsell:
                _analytics.TabOrScreenShown("search_dedicated_server", "search_banner_dedicated_server_upsell", value: null);
                break;

            case DedicatedServerBannerState.ShowSetup:
                _analytics.TabOrScreenShown("search_dedicated_server", "search_banner_dedicated_server_finish_setup", value: null);
                break;
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// The property setter raises no notification, so this method raises PropertyChanged itself
    /// after assigning the new state.
    /// </summary>
    private void Refresh()
    {
        BannersState = _dedicatedServerViewModelHelper.GetBannerState();
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BannersState)));
    }
}
