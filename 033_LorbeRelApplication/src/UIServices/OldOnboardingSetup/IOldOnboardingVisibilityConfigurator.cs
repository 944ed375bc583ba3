/*
 * Decides whether the old onboarding flow should be shown.
 */
namespace LorbeRel.Application.UIServices.OldOnboardingSetup;

public interface IOldOnboardingVisibilityConfigurator
{
    bool ShouldShowOnboarding();
}
