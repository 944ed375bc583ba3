/*
 * Contract for starting onboarding, reporting the outcome as a boolean.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.OnboardingSetup;

public interface IOnboardingInitializer
{
    Task<bool> Initiate();
}
