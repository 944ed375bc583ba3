/*
 * Saves a set of onboarding features in one asynchronous call.
 */
namespace LorbeRel.Core.Interfaces.OldOnboarding;

public interface IOldOnboardingFeatureEnabler
{
    Task SaveFeatures(IEnumerable<IOldOnboardingFeature> onboardingFeatures);
}
