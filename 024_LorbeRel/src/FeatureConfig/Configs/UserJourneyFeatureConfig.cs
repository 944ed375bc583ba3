/*
 * Reports whether user journey tracking is on by asking the FeatureConfigBase IsEnabled helper for
 * the "UserJourneyEnabled" key, with false as its last argument.
 */
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Abstractions;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.FeatureConfig.Configs;

public class UserJourneyFeatureConfig : FeatureConfigBase, IUserJourneyFeatureConfig
{
    public UserJourneyFeatureConfig(IFeatureConfig featureConfig) : base(featureConfig)
    {
    }

    public async Task<bool> IsUserJourneyTrackingFeatureEnabled(CancellationToken ct = default)
        => await IsEnabled("UserJourneyEnabled", ct, false);
}
