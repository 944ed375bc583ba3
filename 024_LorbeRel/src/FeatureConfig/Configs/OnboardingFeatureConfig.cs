using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Abstractions;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.FeatureConfig.Configs
{
    public class OnboardingFeatureConfig : FeatureConfigBase, IOnboardingFeatureConfig
    {
        public OnboardingFeatureConfig(IFeatureConfig featureConfig) : base(featureConfig)
        {
        }
        /// <summary>
        /// Defaults to false, so the promotional onboarding stays hidden unless the remote switch
        /// explicitly turns it on.
        /// </summary>
        public async Task<bool> IsOnboardingPromotionalEnabled(CancellationToken ct = default)
        {
            return await IsEnabled(nameof(FeatureConfigValueKeys.OnboardingPromotionalEnabled), ct, false);
        }

        /// <summary>
        /// A comma-separated list; without a remote value every feature that has a page is shown,
        /// VPN first. Entries are trimmed and lower-cased to match the OnboardingFeature values.
        /// </summary>
        public async Task<string[]> FeaturesToShow(CancellationToken ct = default)
        {
            var value = await GetStringValue(nameof(FeatureConfigValueKeys.OnboardingFeaturesToShow), ct,
                "vpn,threatprotection,meshnet,darkwebmonitor");

            return value.ToLowerInvariant().Split(',', System.StringSplitOptions.RemoveEmptyEntries | System.StringSplitOptions.TrimEntries);
        }
    }
}
