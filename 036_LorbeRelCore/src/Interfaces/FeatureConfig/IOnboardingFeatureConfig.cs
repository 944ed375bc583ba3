namespace LorbeRel.Core.Interfaces.FeatureConfig;

public interface IOnboardingFeatureConfig
{
    /// <summary>
    /// The token is optional and defaults to no cancellation.
    /// </summary>
    Task<bool> IsOnboardingPromotionalEnabled(CancellationToken ct = default);
}
