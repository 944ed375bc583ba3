/*
 * Represents one onboarding feature option: its checked state, an integer weight and an async
 * Save.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Onboarding;

public interface IOnboardingFeature
{
    Task Save();

    bool IsChecked { get; }

    int Weight { get; }
}
