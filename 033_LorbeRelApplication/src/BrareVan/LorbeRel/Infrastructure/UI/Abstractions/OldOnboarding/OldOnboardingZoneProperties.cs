/*
 * Settings for an old onboarding view; its only setting is a Weight.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.OldOnboarding;

public class OldOnboardingZoneProperties
{
    public int Weight { get; set; }
}
