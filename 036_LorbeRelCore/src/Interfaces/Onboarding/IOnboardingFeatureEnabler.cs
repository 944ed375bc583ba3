/*
 * Persists a set of onboarding feature choices in one async call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Onboarding;

public interface IOnboardingFeatureEnabler
{
    Task SaveFeatures(IEnumerable<IOnboardingFeature> onboardingFeatures);
}
