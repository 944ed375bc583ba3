/*
 * Declares one async check of whether onboarding V2 is enabled.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.OnboardingV2
{
    public interface IOnboardingAbTestingManager
    {
        Task<bool> IsOnboardingV2Enabled();
    }
}
