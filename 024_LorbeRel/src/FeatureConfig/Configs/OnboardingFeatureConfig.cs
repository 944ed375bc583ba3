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
    }
}
