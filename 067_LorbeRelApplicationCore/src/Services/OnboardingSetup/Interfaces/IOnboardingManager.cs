/*
 * Persists a set of onboarding features, either by only saving them or by also connecting while
 * saving.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.OnboardingSetup.Interfaces
{
    public interface IOnboardingManager
    {
        Task SaveSettings(IEnumerable<IOnboardingFeature> onboardingFeatures);

        Task ConnectAndSaveSettings(IEnumerable<IOnboardingFeature> onboardingFeatures);
    }
}
