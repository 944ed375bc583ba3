/*
 * An onboarding step's text, position and analytics name, plus a hook that receives the navigator
 * once navigation is initialized.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;

public interface IOnboardingStep
{
    string Title { get; }

    string Description { get; }

    int Position { get; }

    string AnalyticsScreenName { get; }

    void OnNavigationInitialized(IOnboardingNavigator navigator);
}
