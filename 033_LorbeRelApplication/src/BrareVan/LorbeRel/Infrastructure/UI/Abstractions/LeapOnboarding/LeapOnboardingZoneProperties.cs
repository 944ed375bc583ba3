/*
 * Fallback values for a leap onboarding view: its position, whether it can progress, which generic
 * items show, an analytics screen name, and light and dark background images, with strings empty
 * by default.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;

public class LeapOnboardingZoneProperties
{
    public int Position { get; set; }

    public bool IsProgressible { get; set; }

    public LeapOnboardingGenericComponentsVisibility VisibleGenericItems { get; set; }

    public string AnalyticsScreenName { get; set; } = string.Empty;

    public string BackgroundLightImageSource { get; set; } = string.Empty;

    public string BackgroundDarkImageSource { get; set; } = string.Empty;
}
