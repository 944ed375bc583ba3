/*
 * Packs a list of names by front coding. MinifyPrefixNames stores each name as the count of
 * leading characters it shares with the previous name plus its remaining tail. It joins all tails
 * into one string and encodes the shared counts and tail lengths with RsvEncode as
 * "prefixes|lengths". DecodeNames rebuilds the list from those two parts in the same order.
 */
using System;
using System.Text;
using LorbeRel.Core.Models.Servers.Compact.Model.Compact.LongValues;
using LorbeRel.Installer.BundleJsonAsBinary.Compact.Model.Compact;
using LorbeRel.Shared;

namespace LorbeRel.Core.Models.Servers.Compact.Common;

public static class StringPrefixExtensions
{
    public static string JoinStrings<T>(this System.Collections.Generic.IEnumerable<T> items, char separator)
    {
        return string.Join($"{separator}", items);
    }

    /// <summary>
    /// Example: "server12t" with prefixes 0,6,2 and lengths 7,1,1 gives "server1", then
    /// "server"+"2", then "se"+"t"; the first prefix is never read.
    /// </summary>
    public static string[] DecodeNames(this string namesJoined, string rleLengths, RsvIntReader rsvIntReader)
    {
        if (string.IsNullOrEmpty(namesJoined)) return Array.Empty<string>();

        var parts = rleLengths.Split('|');
        var diffs = RsvDecode.DecodeRsvInts(parts[0], rsvIntReader, true);
        var counts = RsvDecode.DecodeRsvInts(parts[1], rsvIntReader, true);

        var length = counts.Length;
        var result = new string[length];

        var previous = namesJoined[..counts[0]];
        result[0] = previous;
        var slice = counts[0];

        var sb = new StringBuilder();
        for (var i = 1; i < length; i++)
        {
            sb.Clear();
            sb.Append(previous.AsSpan(0, diffs[i]));
            var offset = counts[i];
            sb.Append(namesJoined.AsSpan(slice, offset));

            var next = sb.ToString();
            result[i] = next;

            previous = next;
            slice += offset;
        }

        return result;
    }

    public static (string All, string Rle) MinifyPrefixNames(this System.Collections.Generic.IList<string> namesToBePrefixed)
    {
        // An empty list encodes as an empty string and "|", which DecodeNames maps back to no
        // names.
        if (namesToBePrefixed.Count is 0)
            return (string.Empty, "|");

        var sb = new System.Collections.Generic.List<string>();

        var previous = namesToBePrefixed[0];
        sb.Add(previous);

        var prefixes = new System.Collections.Generic.List<int>(namesToBePrefixed.Count) { 0 };
        for (var i = 1; i < namesToBePrefixed.Count; i++)
        {
            var name = namesToBePrefixed[i];
            var prefix = PrefixTexts(previous, name);
            prefixes.Add(prefix);

            // This is the tail after the shared prefix; for a name identical to the previous one
            // it is empty.
            var slice = name[prefix..];
            sb.Add(slice);

            previous = name;
        }

        var slicesArray = sb.ToArray();
        var all = string.Join("", slicesArray);

        var lengths = slicesArray.SelectToArray(x => x.Length);

        var encodedPrefixes = RsvEncode.EncodeRsv(prefixes, true) + "|" + RsvEncode.EncodeRsv(lengths, true);

        return (all, encodedPrefixes);
    }

    /// <summary>
    /// Counts matching trailing characters; for example, "alpha.com" and "beta.com" share 5.
    /// </summary>
    public static int PostfixTexts(this string text1, string text2)
    {
        var length = Math.Min(text1.Length, text2.Length);

        var x = text1.Length - 1;
        var y = text2.Length - 1;

        for (var i = 0; i < length; i++)
        {
            if (text1[x] != text2[y])
                return i;

            x--;
            y--;
        }

        return length;
    }

    /// <summary>
    /// Returns the length of the common leading run, for example 6 for "server1" and "server2".
    /// </summary>
    private static int PrefixTexts(string text1, string text2)
    {
        var length = Math.Min(text1.Length, text2.Length);
        for (var i = 0; i < length; i++)
        {
            if (text1[i] != text2[i])
                return i;
        }

        return length;
    }
}
