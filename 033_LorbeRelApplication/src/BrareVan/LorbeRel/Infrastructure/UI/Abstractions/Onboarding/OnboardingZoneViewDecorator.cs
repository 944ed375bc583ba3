using System.Windows;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;

public class OnboardingZoneViewDecorator(FrameworkElement content, OnboardingZoneProperties properties)
    : ViewDecorator<OnboardingZoneProperties>(content, properties)
{
    public string Title => Properties.Title;

    public string Description => Properties.Description;

    public int Position => Properties.Position;

    public string AnalyticsScreenName => Properties.AnalyticsScreenName;

    /// <summary>
    /// Hands the navigator to the view's data context when it is a step itself.
    /// </summary>
    public virtual void OnNavigationInitialized(IOnboardingNavigator navigator)
        => (DataContext as IOnboardingStep)?.OnNavigationInitialized(navigator);
}
