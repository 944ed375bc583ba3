/*
 * Orders old-onboarding content view models by ascending Weight. The same reference compares
 * equal, and null sorts before any instance.
 */
using System.Collections.Generic;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.OldOnboarding;

internal class OldOnboardingZoneContentViewModelComparer : IComparer<OldOnboardingZoneContentViewModel>
{
    public int Compare(OldOnboardingZoneContentViewModel? x, OldOnboardingZoneContentViewModel? y)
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

        // For example, Weight 1 against Weight 3 gives a negative result, so the Weight 1 item
        // orders first.
        return x.Weight.CompareTo(y.Weight);
    }
}
