/*
 * Holds the 64-character alphabet shared by the RSV writer and readers, with its reverse lookup
 * from character to index.
 */
namespace LorbeRel.Core.Models.Servers.Compact.Model.Compact.LongValues;

public static class Rsv64Long
{
    internal static readonly char[] Remainders = BuildRemaindersTable();
    /// <summary>
    /// Static fields initialise in textual order, so Remainders is built before BuildLookup reads
    /// it.
    /// </summary>
    internal static readonly int[] Lookup = BuildLookup();

    private static char[] BuildRemaindersTable()
    {
        var result = new char[64];

        for (var lookupIndex = 0; lookupIndex < result.Length; lookupIndex++)
        {
            result[lookupIndex] = DigitOfRemainder(lookupIndex);
        }

        return result;
    }

    private static int[] BuildLookup()
    {
        // Sized for every char value below 256; a character outside the alphabet keeps 0.
        var lookup = new int[256];
        for (var i = 0; i < 64; i++)
        {
            lookup[Remainders[i]] = (byte)i;
        }

        return lookup;
    }

    /// <summary>
    /// Indexes 0–25 map to 'a'–'z' and 26–51 map to 'A'–'Z'; from 52 on the characters count up
    /// from '0'.
    /// </summary>
    private static char DigitOfRemainder(int remainder) => remainder < 26
        ? (char)('a' + remainder)
        : remainder < 52
            ? (char)('A' + (remainder - 26))
            : (char)('0' + (remainder - 52));
}
