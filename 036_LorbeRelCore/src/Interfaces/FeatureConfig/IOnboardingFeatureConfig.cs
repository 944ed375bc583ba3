namespace LorbeRel.Core.Interfaces.FeatureConfig;

public interface IOnboardingFeatureConfig
{
    /// <summary>
    /// The token is optional and defaults to no cancellation.
    /// </summary>
    Task<bool> IsOnboardingPromotionalEnabled(CancellationToken ct = default);

    /// <summary>
    /// Onboarding feature names (see OnboardingFeature) in the order their pages are shown.
    /// </summary>
    Task<string[]> FeaturesToShow(CancellationToken ct = default);
}
