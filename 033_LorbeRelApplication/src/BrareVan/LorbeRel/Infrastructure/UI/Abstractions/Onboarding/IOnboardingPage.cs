using LorbeRel.Core.Enums;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;

/// <summary>
/// A page of the feature onboarding; the user switches the page's feature on or off.
/// </summary>
public interface IOnboardingPage
{
    string Title { get; }

    bool IsEnabled { get; set; }

    /// <summary>
    /// The feature the page switches; the feature config orders pages by it.
    /// </summary>
    OnboardingFeature Feature { get; }
}
