/*
 * Onboarding view settings matching IOnboardingStep's position, title, description and analytics
 * name; strings default to empty.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;

public class OnboardingZoneProperties
{
    public int Position { get; set; }

    public string Title { get; set; } = string.Empty;

    public string Description { get; set; } = string.Empty;

    public string AnalyticsScreenName { get; set; } = string.Empty;
}
