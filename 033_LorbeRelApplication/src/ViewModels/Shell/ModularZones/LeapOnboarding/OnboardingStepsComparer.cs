/*
 * Orders onboarding steps by ascending Position. A null sorts before any step, and two nulls
 * compare equal.
 */
using System.Collections.Generic;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.LeapOnboarding;

internal class OnboardingStepsComparer
 : IComparer<ILeapOnboardingStep>

{
    public int Compare(ILeapOnboardingStep? x, ILeapOnboardingStep? y)
    {
        if (x == null)
        {
            return y == null ? 0 : -1;
        }

        if (y == null)
        {
            return 1;
        }

        // For example, positions 2 and 5 give a negative result, so the step at 2 comes first.
        return x.Position.CompareTo(y.Position);
    }
}
