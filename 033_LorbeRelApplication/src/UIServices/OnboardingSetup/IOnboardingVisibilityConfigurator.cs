using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.OnboardingSetup;

public interface IOnboardingVisibilityConfigurator
{
    /// <summary>
    /// Synchronous, so it can be checked without awaiting.
    /// </summary>
    bool ShouldShowOnboarding();

    /// <summary>
    /// Onboarding is due and the user is in the onboarding V2 group.
    /// </summary>
    Task<bool> ShouldShowNewOnboarding();

    /// <summary>
    /// Onboarding is due; asked after ShouldShowNewOnboarding, so it opens the express onboarding.
    /// </summary>
    bool ShouldShowOldOnboarding();
}
