using System.Threading.Tasks;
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

    /// <summary>
    /// Initializes a new instance of the <see cref="DedicatedIPViewModelHelper"/> class.
    /// </summary>
    public DedicatedIPViewModelHelper(
        IDedicatedIpUpsellBannerSetting bannerSetting,
        IUserDedicatedIpProvider dedicatedIpProvider,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _bannerSetting = bannerSetting;
        _dedicatedIpProvider = dedicatedIpProvider;
        _featureConfig = featureConfig;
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
}
