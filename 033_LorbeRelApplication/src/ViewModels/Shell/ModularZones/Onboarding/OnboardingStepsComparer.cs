/*
 * Orders onboarding steps by ascending Position. Two nulls compare equal, a null sorts before any
 * step, and steps with equal Position compare as 0.
 */
using System.Collections.Generic;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Onboarding;

internal class OnboardingStepsComparer : IComparer<IOnboardingStep>
{
    public int Compare(IOnboardingStep? x, IOnboardingStep? y)
    {
        if (x is null)
        {
            return y is null ? 0 : -1;
        }

        if (y is null)
        {
            return 1;
        }

        return x.Position.CompareTo(y.Position);
    }
}
