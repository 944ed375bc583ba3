namespace LorbeRel.FeatureConfig;

/// <summary>
/// Feature config keys read by name (nameof) in the typed config wrappers.
/// </summary>
public enum FeatureConfigValueKeys
{
    DnsFailuresEnabled,
    OnboardingPromotionalEnabled,
    OnboardingFeaturesToShow
}
