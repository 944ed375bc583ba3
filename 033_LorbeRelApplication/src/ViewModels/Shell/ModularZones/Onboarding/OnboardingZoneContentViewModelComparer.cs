/*
 * Orders onboarding zone content by ascending Position. A null item sorts before any non-null one,
 * and the same instance or two nulls compare as equal.
 */
using System.Collections.Generic;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Onboarding;

internal class OnboardingZoneContentViewModelComparer : IComparer<OnboardingZoneContentViewModel>
{
    public int Compare(OnboardingZoneContentViewModel? x, OnboardingZoneContentViewModel? y)
    {
        if (ReferenceEquals(x, y))
        {
            return 0;
        }

        if (y is null)
        {
            return 1;
        }

        if (x is null)
        {
            return -1;
        }

        return x.Position.CompareTo(y.Position);
    }
}
