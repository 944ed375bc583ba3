/*
 * Reads A/B test settings from the shared feature config. Each method asks the base class for an
 * integer under a fixed key, passing the caller's cancellation token and a fallback value, and
 * casts the result to AbTestingValue.
 */
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Abstractions;
using LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.FeatureConfig.Configs;

public class AbTestsConfig : FeatureConfigBase, IAbTestsConfig
{
    public AbTestsConfig(IFeatureConfig featureConfig) : base(featureConfig)
    {
    }

    public async Task<AbTestingValue> GetOnboardingAbTestValue(CancellationToken ct = default)
    {
        // The fallback of 100 is used when no remote value exists. The cast does not check that
        // the number is a defined AbTestingValue member.
        var percent = await GetIntValue("Onboarding", ct, 100);
        return (AbTestingValue)percent;
    }

    public async Task<AbTestingValue> GetOnboardingV2AbTestValue(CancellationToken ct = default)
    {
        // Without a remote value the second onboarding stays off and no test group is drawn.
        var percent = await GetIntValue("OnboardingV2", ct, (int)AbTestingValue.Disabled);
        return (AbTestingValue)percent;
    }

    public async Task<AbTestingValue> GetEvriLixTabAbTestValue(CancellationToken ct = default)
    {
        // Keys must match the remote config's names exactly. This test and the next one fall back
        // to 0.
        var percent = await GetIntValue("EvriLixTab", ct, 0);
        return (AbTestingValue)percent;
    }

    public async Task<AbTestingValue> GetConnectionTimeoutAbTestValue(CancellationToken ct = default)
    {
        var percent = await GetIntValue("ConnectionTimeouts", ct, 0);
        return (AbTestingValue)percent;
    }
}
