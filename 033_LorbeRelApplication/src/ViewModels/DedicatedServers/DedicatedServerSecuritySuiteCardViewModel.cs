/*
 * Drives the dedicated-server card in the product hub's security-suite zone: whether it shows,
 * which subtitle it uses, an impression event, and a click that opens a setup or manage page.
 * Availability is recomputed on initialize and on activate from the live feature config and the
 * user's service access, and is written into ViewState. Activation sets Subtitle from NeedsSetup
 * and records the impression only when the card is available. OnClickCommand, built in the
 * constructor, resolves a URL from remote config, passes it through the trust-pass provider,
 * reports the click and opens the result in the browser.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Resources;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Core.Interfaces.Application;
using FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Interfaces.TrustPass;
using ConnectionFeatureConfig = LorbeRel.Service.Contracts.Models.Settings.ConnectionFeatureConfig;
using LorbeRel.Core.Models.Users.Contracts;

namespace LorbeRel.Application.ViewModels.DedicatedServers;

public class DedicatedServerSecuritySuiteCardViewModel : Screen, IInitializeAware, IActivateAware, IZoneState<SecuritySuiteZoneViewState>
{
    private const string AnalyticsItemName = "dedicated_server";
    private const string AnalyticsPromotionName = "product_hub_promotion";

    private const string AnalyticsValueFinishSetup = "finish_setup";
    private const string AnalyticsValueManageFeature = "manage_feature";

    private readonly ICurrentUser _user;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
    private readonly IBrowser _browser;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly IBridaLiaUiEvents _events;

    public IAsyncRelayCommand? OnClickCommand { get => field; protected set => Set(ref field, value); }

    public TranslationKeys Subtitle { get => field; private set => Set(ref field, value); }
        = TranslationKeys.HubDedicatedServerDescription;

    /// <summary>
    /// True when the user has no dedicated servers or at least one of them has status Moved; for
    /// example, two servers with one Moved still count as needing setup. It is evaluated on each
    /// access, so it follows the user's current list.
    /// </summary>
    private bool NeedsSetup =>
        _user.DedicatedServers.Count == 0 || _user.DedicatedServers.Any(s => s.Status == ServerStatus.Moved);

    /// <summary>
    /// Both the feature flag and the user's access to the service must hold; reading CurrentValue
    /// on each access picks up config changes.
    /// </summary>
    private bool IsAvailable => _featureConfig.CurrentValue.AreDedicatedServersEnabled
                                && _user.ServiceIsAvailable(ServiceType.ObfuscatedServers);

    public SecuritySuiteZoneViewState ViewState { get; } = new();

    public DedicatedServerSecuritySuiteCardViewModel(
        ICurrentUser user,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
        IBrowser browser,
        IBridaLiaUiEvents events,
        ITrustPassUrlProvider trustPassUrlProvider)
    {
        _user = user;
        _remoteConfig = remoteConfig;
        _featureConfig = featureConfig;
        _browser = browser;
        _events = events;
        _trustPassUrlProvider = trustPassUrlProvider;
        OnClickCommand = new AsyncRelayCommand(OnClick);
    }

    public Task OnInitialize(CancellationToken ct)
    {
        ViewState.Available = IsAvailable;
        return Task.CompletedTask;
    }

    public Task OnActivate(CancellationToken ct)
    {
        // Availability is recomputed here as well as in OnInitialize, so any change in config or
        // user access since initialization shows up each time the card is activated.
        ViewState.Available = IsAvailable;

        // An unavailable card returns early, keeping its previous Subtitle and sending no
        // impression event.
        if (!ViewState.Available)
        {
            return Task.CompletedTask;
        }

        Subtitle = NeedsSetup ? TranslationKeys.HubDedicatedServerDescriptionSetup : TranslationKeys.HubDedicatedServerDescription;

        _events.ItemShown(
            "product_hub",
            AnalyticsPromotionName,
            UIItemType.UserInterfaceElement,
            AnalyticsItemName);
        return Task.CompletedTask;
    }

    private async Task OnClick()
    {
        // The same NeedsSetup test picks both the URL and the analytics value below, so a user who
        // needs setup is sent to the setup page and the click is reported as finish_setup.
        var url = NeedsSetup
            ? _remoteConfig.CurrentValue.DedicatedServerProductHubSetupUrl
            : _remoteConfig.CurrentValue.DedicatedServerProductHubManageUrl;

        var uri = await _trustPassUrlProvider.GetUrlWithTrustPass(url);

        _events.ItemClicked(
            "product_hub",
            AnalyticsItemName,
            UIItemType.Button,
            NeedsSetup ? AnalyticsValueFinishSetup : AnalyticsValueManageFeature);

        await _browser.Open(uri.ToString());
    }
}
