/*
 * Chooses the dedicated-IP banner by combining feature flags, the user's subscription and a saved
 * settings flag. If the new-upsell flag is off, the banner is always hidden. A subscriber sees the
 * setup banner only while they have no dedicated IPs. A non-subscriber sees the upsell only if
 * they have not closed it and the upsell-banner flag is on.
 */
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using LorbeRel.Application.ViewModels.DedicatedIp.Enums;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;
using System;
using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.DedicatedIp.Helpers
{
    public class DedicatedIPBannersHelper : IDedicatedIPBannersHelper
    {
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IUserDedicatedIpProvider _dedicatedIpProvider;
        private readonly IFeatureConfigFacade _featureConfig;

        public DedicatedIPBannersHelper(IAppSettingsManager appSettingsManager, IUserDedicatedIpProvider dedicatedIpProvider, IFeatureConfigFacade featureConfig)
        {
            _appSettingsManager = appSettingsManager;
            _dedicatedIpProvider = dedicatedIpProvider;
            _featureConfig = featureConfig;
        }

        public async Task<DedicatedIPBannersState> GetBannerState()
        {
            if (!await _featureConfig.DedicatedIPNewUpsellEnabled())
            {
                return DedicatedIPBannersState.Hidden;
            }

            if(_dedicatedIpProvider.UserHasDedicatedIpServiceSubscription)
            {
                return _dedicatedIpProvider.UserHasDedicatedIps ? DedicatedIPBannersState.Hidden : DedicatedIPBannersState.ShowSetup;
            }
            else
            {
                // The settings flag is checked first, so the async feature lookup is skipped once
                // the user has closed the banner.
                if (!_appSettingsManager.Get().DedicatedIpUpsellBannerClosed &&
                    await _featureConfig.DedicatedIPUpsellBannerEnabled())
                {
                    return DedicatedIPBannersState.ShowUpsell;
                }

                return DedicatedIPBannersState.Hidden;
            }
        }
    }
}
