/*
 * Writes longs as RSV text. Each value is sign-encoded and written five bits per character, least
 * significant first. The last character of each value is marked by bit 32, so values need no
 * separators.
 */
using System.Collections.Generic;
using System.Text;

namespace LorbeRel.Core.Models.Servers.Compact.Model.Compact.LongValues;

public static class RsvLongWriter
{
    public static string WriteLongs(IList<long> deltaSeq)
    {
        var sb = new StringBuilder(deltaSeq.Count * 2);
        WriteSequence32(sb, deltaSeq);
        return sb.ToString();
    }

    public static void WriteSequence32(StringBuilder writer, IList<long> deltaSeq)
    {
        foreach (var item in deltaSeq)
        {
            WriteSequence32Item(writer, item);
        }
    }

    /// <summary>
    /// Positive values double. Zero and negatives become twice their size plus one, so 3 gives 6,
    /// -3 gives 7 and 0 gives 1.
    /// </summary>
    private static long EncodeSingleNumber(long longItem)
    {
        var item = longItem;
        if (item > 0)
        {
            return item << 1;
        }

        item = -item;
        item = (item << 1) + 1;
        return item;
    }

    private static void WriteSequence32Item(StringBuilder rsvWriter, long longItem)
    {
        var item = EncodeSingleNumber(longItem);

        var chars = Rsv64Long.Remainders;
        // Example: 100 encodes to 200. The loop writes 200 & 31 = 8 and leaves 6, and the final
        // character takes index 32 | 6 = 38.
        while (item >= 32)
        {
            var digit = item & 31;
            item >>= 5;
            rsvWriter.Append(chars[digit]);
        }

        long partLast = 32 | item;

        rsvWriter.Append(chars[partLast]);
    }
}
