/*
 * Four asynchronous lookups of A/B test values. Each takes a cancellation token that defaults to
 * none, so callers may omit it.
 */
using LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;

namespace LorbeRel.Core.Interfaces.FeatureConfig;

public interface IAbTestsConfig
{
    Task<AbTestingValue> GetOnboardingAbTestValue(CancellationToken ct = default);
    Task<AbTestingValue> GetOnboardingV2AbTestValue(CancellationToken ct = default);
    Task<AbTestingValue> GetEvriLixTabAbTestValue(CancellationToken ct = default);
    Task<AbTestingValue> GetConnectionTimeoutAbTestValue(CancellationToken ct = default);
}
