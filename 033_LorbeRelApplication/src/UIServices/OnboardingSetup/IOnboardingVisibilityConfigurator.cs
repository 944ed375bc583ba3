namespace LorbeRel.Application.UIServices.OnboardingSetup;

public interface IOnboardingVisibilityConfigurator
{
    /// <summary>
    /// Synchronous, so it can be checked without awaiting.
    /// </summary>
    bool ShouldShowOnboarding();
}
