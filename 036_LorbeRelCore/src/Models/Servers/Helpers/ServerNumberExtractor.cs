/*
 * Finds the first '#' that is directly followed by ASCII digits and returns those digits as an
 * int; returns null otherwise.
 */
using System;
using System.Globalization;

namespace LorbeRel.Core.Models.Servers.Helpers;

public static class ServerNumberExtractor
{
    public static int? ExtractServerNumber(string input)
    {
        // A null input gives an empty span, so the result is null.
        ReadOnlySpan<char> span = input.AsSpan();

        while (true)
        {
            int hashIndex = span.IndexOf('#');
            if (hashIndex < 0)
            {
                return null;
            }

            span = span[(hashIndex + 1)..];

            int digitCount = 0;

            while (digitCount < span.Length && char.IsAsciiDigit(span[digitCount]))
            {
                digitCount++;
            }

            // A '#' without digits after it is skipped. For "Server #abc #12x" the search moves on
            // to the second '#' and returns 12.
            if (digitCount == 0)
            {
                continue;
            }

            ReadOnlySpan<char> digitSpan = span.Slice(0, digitCount);

            // Digits that overflow an int, such as eleven nines, return null rather than searching
            // further.
            return !int.TryParse(digitSpan, NumberStyles.None,
                CultureInfo.InvariantCulture, out int number)
                ? null
                : number;
        }
    }
}
