/*
 * Orders strings shaped like name#number by comparing the text before the last '#'
 * case-insensitively, then the text after it as an integer, so "Srv#2" sorts before "Srv#10". Any
 * other pair uses a plain ordinal case-insensitive comparison.
 */
using System.Collections.Generic;

namespace LorbeRel.Core.Extensions;

public class AlphanumericServerNameComparer : Comparer<string>
{
    public override int Compare(string x, string y)
    {
        int xlastHashIndex = x.LastIndexOf('#');
        int ylastHashIndex = y.LastIndexOf('#');

        if (xlastHashIndex >= 0 && ylastHashIndex >= 0)
        {
            string xServerNamePart = x.Substring(0, xlastHashIndex);
            string yServerNamePart = y.Substring(0, ylastHashIndex);
            int serverNameCompare = string.Compare(xServerNamePart, yServerNamePart, System.StringComparison.OrdinalIgnoreCase);

            if (serverNameCompare != 0)
            {
                return serverNameCompare;
            }

            string xHashNumberPart = x.Substring(xlastHashIndex + 1);
            string yHashNumberPart = y.Substring(ylastHashIndex + 1);
            if (int.TryParse(xHashNumberPart, out int xHashNumber) && int.TryParse(yHashNumberPart, out int yHashNumber))
            {
                return xHashNumber.CompareTo(yHashNumber);
            }
        }

        // Reached when either string lacks '#' or either suffix is not an integer, e.g. "A#x"
        // against "A#1".
        return string.Compare(x, y, System.StringComparison.OrdinalIgnoreCase);
    }
}
