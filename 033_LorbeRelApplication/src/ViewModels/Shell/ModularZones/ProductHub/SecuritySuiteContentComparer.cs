/*
 * Orders security suite entries by ascending Weight. The same reference compares equal, and null
 * sorts first.
 */
using System.Collections.Generic;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.ProductHub;

internal class SecuritySuiteContentComparer : IComparer<SecuritySuiteContentViewModel>
{
    public int Compare(SecuritySuiteContentViewModel x, SecuritySuiteContentViewModel y)
    {
        if (x == y)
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

        // Weights 10 and 3 give a positive result, so the weight-3 entry comes first.
        return x.Weight.CompareTo(y.Weight);
    }
}
