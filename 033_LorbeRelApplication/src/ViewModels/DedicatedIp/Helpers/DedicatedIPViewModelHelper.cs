using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.ViewModels.Servers.DedicatedIP;
using LorbeRel.Application.ViewModels.Servers.ServerList;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Resources;
using Server = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.ViewModels.DedicatedIp.Helpers;

/// <inheritdoc cref="IDedicatedIPViewModelHelper"/>
public class DedicatedIPViewModelHelper : IDedicatedIPViewModelHelper
{
    private readonly IDedicatedIpUpsellBannerSetting _bannerSetting;
    private readonly IUserDedicatedIpProvider _dedicatedIpProvider;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly IDedicatedIPServerListFetcher _serverListFetcher;
    private readonly IUiConnectionParametersBuilder<IVpnTarget> _uiConnectionParametersBuilder;
    private readonly IEventFacade _eventFacade;

    /// <summary>
    /// How many servers the shorter list shows (chosen here; no part holds the number).
    /// </summary>
    private const int CollapsedServerCount = 3;

    /// <summary>
    /// Initializes a new instance of the <see cref="DedicatedIPViewModelHelper"/> class.
    /// </summary>
    public DedicatedIPViewModelHelper(
        IDedicatedIpUpsellBannerSetting bannerSetting,
        IUserDedicatedIpProvider dedicatedIpProvider,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        IDedicatedIPServerListFetcher serverListFetcher,
        IUiConnectionParametersBuilder<IVpnTarget> uiConnectionParametersBuilder,
        IEventFacade eventFacade)
    {
        _bannerSetting = bannerSetting;
        _dedicatedIpProvider = dedicatedIpProvider;
        _featureConfig = featureConfig;
        _serverListFetcher = serverListFetcher;
        _uiConnectionParametersBuilder = uiConnectionParametersBuilder;
        _eventFacade = eventFacade;
    }

    /// <summary>
    /// Gets the banner state.
    /// Returns <see cref="DedicatedIpBannerState.Hidden"/> if the banner should be hidden
    /// Returns<see cref="DedicatedIpBannerState.ShowUpsell"/> if the user needs to be showned an upsell banner
    /// Returns <see cref="DedicatedIpBannerState.ShowServiceDetails"/> if the user needs to be showed service details banner.
    /// </summary>
    public async Task<DedicatedIpBannerState> GetBannerState()
    {
        // The new-upsell flag is checked first; when it is off the banner is always hidden,
        // whatever the subscription.
        if (!_featureConfig.CurrentValue.DedicatedIPNewUpsellEnabled)
        {
            return DedicatedIpBannerState.Hidden;
        }

        // Subscribers never see the upsell; they get service details only until a dedicated IP
        // exists.
        if (_dedicatedIpProvider.UserHasDedicatedIpServiceSubscription)
        {
            return _dedicatedIpProvider.UserHasDedicatedIps
                ? DedicatedIpBannerState.Hidden
                : DedicatedIpBannerState.ShowServiceDetails;
        }

        // The upsell shows only if the user has not closed it and the banner flag is on. The
        // closed setting is awaited first, even when the flag is off.
        return !await _bannerSetting.GetBannerClosed() && _featureConfig.CurrentValue.DedicatedIPUpsellBannerEnabled
            ? DedicatedIpBannerState.ShowUpsell
            : DedicatedIpBannerState.Hidden;
    }

    public string GetServerListExpanderHyperlinkText(bool isOnDedicatedIpScreen)
    {
        var serverCount = _serverListFetcher.GetDedicatedIPServerList().Length;
        if (serverCount <= CollapsedServerCount)
        {
            return string.Empty;
        }

        return isOnDedicatedIpScreen
            ? TranslationKeys.DedicatedIPServerListShowLess.GetEnumValue()
            : TranslationKeys.DedicatedIPServerListShowAll.GetEnumFormattedValue(serverCount);
    }

    public void RefreshVisibleDedicatedIPServers(bool isOnDedicatedIpScreen, BindableCollection<Server> visibleServers)
    {
        var servers = _serverListFetcher.GetDedicatedIPServerList();
        var visible = isOnDedicatedIpScreen
            ? servers
            : servers.Take(CollapsedServerCount).ToArray();

        visibleServers.Clear();
        visibleServers.AddRange(visible);
    }

    /// <summary>
    /// Builds the parameters as the server list does for the same server; a missing source counts
    /// as the dashboard, where the dedicated IP panel lives.
    /// </summary>
    public async Task ConnectButtonAction(ConnectToDedicatedIPParameters parameters, CancellationToken ct)
    {
        var connectParameters = await _uiConnectionParametersBuilder.Build(
            parameters.Server,
            parameters.Source ?? ConnectionSource.Dashboard,
            isSearch: false);

        _eventFacade.PublishAndForget(new LegacyConnectionRequested(connectParameters), ct);
    }
}
