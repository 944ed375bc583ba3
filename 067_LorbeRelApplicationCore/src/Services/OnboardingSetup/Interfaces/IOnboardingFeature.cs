/*
 * Describes one onboarding option: its checked state, whether it is enabled, a weight, and an
 * asynchronous save.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.OnboardingSetup.Interfaces
{
    public interface IOnboardingFeature
    {
        bool IsChecked { get; set; }

        bool IsEnabled { get; }

        int Weight { get; }

        Task Save();
    }
}
