/*
 * Compares strings ordinally, ignoring case; two nulls count as equal, and null against any text
 * counts as unequal.
 */
using System;

namespace Flare.Net.Internals.Utility
{
    internal static class StringExtensions
    {
        public static bool EqualsIgnoringCase(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }
    }
}
