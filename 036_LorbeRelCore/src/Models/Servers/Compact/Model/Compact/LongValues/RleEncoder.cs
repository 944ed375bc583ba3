/*
 * Prepares long sequences for compact text. DeltaSeq replaces values by their differences, and
 * RleEncode packs a list into alternating literal and run blocks. The readers in this namespace
 * expand run blocks first and then undo differences, so data meant for them goes through DeltaSeq
 * before RleEncode.
 */
using System.Collections.Generic;

namespace LorbeRel.Core.Models.Servers.Compact.Model.Compact.LongValues;

public static class RleEncoder
{
    /// <summary>
    /// Output alternates a literal block (a count, then that many values) with a run block (a
    /// count, then one value). A literal count of 0 is written when a run starts at once. Example:
    /// [1,2,2,2,3] gives [1,1,3,2,1,3], and [5,5,7] gives [0,2,5,1,7]; an empty list gives an empty
    /// result.
    /// </summary>
    public static List<long> RleEncode(this IList<long> longs)
    {
        List<long> result = new();
        var index = 0;
        while (index < longs.Count)
        {
            index += AddNonRepeating(longs, index, result);
            // When the literal block reaches the end, the output ends with no run block after it,
            // and the readers accept that shape.
            if (index == longs.Count)
            {
                break;
            }

            var repeatingCount = RepeatingCount(longs, index);
            result.Add(repeatingCount);
            result.Add(longs[index]);
            index += repeatingCount;
        }

        return result;
    }

    /// <summary>
    /// Keeps the first value, then the difference of each value from the one before it, so
    /// [10,12,11] becomes [10,2,-1]. At least one element is needed because index 0 is read first.
    /// </summary>
    public static List<long> DeltaSeq(IList<long> arrayValues)
    {
        List<long> result = new(arrayValues.Count);
        long prev = arrayValues[0];
        result.Add(prev);

        for (var i = 1; i < arrayValues.Count; i++)
        {
            long current = arrayValues[i];
            long delta = current - prev;
            result.Add(delta);
            prev = current;
        }

        return result;
    }

    /// <summary>
    /// Same as the long overload, but each int is widened before subtracting, so differences are
    /// computed in 64 bits.
    /// </summary>
    public static List<long> DeltaSeq(IList<int> arrayValues)
    {
        List<long> result = new(arrayValues.Count);
        long prev = arrayValues[0];
        result.Add(prev);

        for (var i = 1; i < arrayValues.Count; i++)
        {
            long current = arrayValues[i];
            long delta = current - prev;
            result.Add(delta);
            prev = current;
        }

        return result;
    }

    private static int RepeatingCount(IList<long> longs, int index)
    {
        var equal = longs[index];
        for (var i = index + 1; i < longs.Count; i++)
        {
            if (equal != longs[i])
            {
                return i - index;
            }
        }

        return longs.Count - index;
    }

    private static int AddNonRepeating(IList<long> longs, int pos, List<long> resultItems)
    {
        var nonRepeatingCount = NonRepeatingCount(longs, pos);
        resultItems.Add(nonRepeatingCount);
        for (var copyIndex = 0; copyIndex < nonRepeatingCount; copyIndex++)
        {
            resultItems.Add(longs[copyIndex + pos]);
        }

        return nonRepeatingCount;
    }

    private static int NonRepeatingCount(IList<long> longs, int index)
    {
        long equal = longs[index];
        for (var i = index + 1; i < longs.Count; i++)
        {
            var current = longs[i];
            if (equal == current)
            {
                // Stops before the element that begins an equal pair, so that element starts the
                // next run: for [1,2,2] from index 0 this returns 1.
                return i - index - 1;
            }
            equal = current;
        }

        return longs.Count - index;
    }
}
