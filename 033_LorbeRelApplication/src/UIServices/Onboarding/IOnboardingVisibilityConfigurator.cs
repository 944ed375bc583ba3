/*
 * Decides whether the onboarding flow should be shown.
 */
namespace LorbeRel.Application.UIServices.Onboarding;

public interface IOnboardingVisibilityConfigurator
{
    bool ShouldShowOnboarding();
}
