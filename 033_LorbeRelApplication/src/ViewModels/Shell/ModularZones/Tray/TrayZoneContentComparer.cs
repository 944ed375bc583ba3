/*
 * Orders tray content view models by ascending Weight. The same reference compares equal, and null
 * sorts before any instance.
 */
using System.Collections.Generic;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Tray;

internal class TrayZoneContentComparer : IComparer<TrayZoneContentViewModel>
{
    public int Compare(TrayZoneContentViewModel? x, TrayZoneContentViewModel? y)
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

        return x.Weight.CompareTo(y.Weight);
    }
}
