/*
 * Decodes an RSV string into longs in the same three stages as the int reader: characters into
 * sign-decoded numbers, optional run expansion, then running sums that undo the delta step. The
 * two buffers are created once with the constructor's capacity and cleared at the start of their
 * stage, so one instance serves one call at a time. The returned array is a copy.
 */
using System;
using System.Collections.Generic;

namespace LorbeRel.Core.Models.Servers.Compact.Model.Compact.LongValues;

public class RsvLongReader
{
    /// <summary>
    /// The limit checked by every add in both decoding stages.
    /// </summary>
    public const int MaxLength = 50000;
    private readonly List<long> _resultDecodedValues;
    private readonly List<long> _resultValues;

    public RsvLongReader(int capacity = 20)
    {
        _resultDecodedValues = new List<long>(capacity);
        _resultValues = new List<long>(capacity);
    }

    public long[] ReadAndDecodeRleLongs(string rsvValues, bool rleDecode = true)
    {
        return ReadAndDecodeRleLongs(rsvValues.AsSpan(), rleDecode);
    }

    private long[] ReadAndDecodeRleLongs(in ReadOnlySpan<char> rsvValues, bool rleDecode = true)
    {
        var longValues = ReadNumberSequenceLongs(rsvValues);
        return DecodeDeltaSeq(rleDecode ? RleDecode(longValues) : longValues).ToArray();
    }

    /// <summary>
    /// The lowest bit holds the sign and the rest holds the size: 6 gives 3, 7 gives -3 and 1 gives
    /// 0. With isSigned false the value passes through unchanged. RsvIntReader calls this as well.
    /// </summary>
    internal static long DecodeSignedNumber(long longItem, bool isSigned = true)
    {
        if (!isSigned)
        {
            return longItem;
        }

        var isNegative = (longItem & 1) != 0;
        var baseItem = longItem >> 1;

        if (isNegative)
        {
            return -baseItem;
        }

        return baseItem;
    }

    private List<long> ReadNumberSequenceLongs(in ReadOnlySpan<char> sourceDigits)
    {
        var lookup = Rsv64Long.Lookup;
        var result = _resultDecodedValues;
        result.Clear();
        long longItem = 0;
        var indentCount = 0;
        // A character without bit 32 only adds to the number being built. A character with it
        // completes the number, which is decoded and stored before the sum and the shift reset for
        // the next number.
        foreach (var sourceDigit in sourceDigits)
        {
            long sourceItem = lookup[sourceDigit];
            var isEndSequence = (sourceItem & 32) != 0;
            var partialLong = (sourceItem & 31) << indentCount;
            indentCount += 5;
            longItem += partialLong;
            if (!isEndSequence)
            {
                continue;
            }

            var item = DecodeSignedNumber(longItem);

            AddLongWithValidateMaxLength(result, item);
            longItem = 0;
            indentCount = 0;
        }

        return result;
    }

    /// <summary>
    /// Undoes DeltaSeq in place by running sums. An empty list returns at once, so index 0 is never
    /// read on it.
    /// </summary>
    private static List<long> DecodeDeltaSeq(List<long> arrayValues)
    {
        if (arrayValues.Count == 0)
        {
            return arrayValues;
        }

        long size = arrayValues.Count;
        long prev = arrayValues[0];
        arrayValues[0] = prev;

        for (var i = 1; i < size; i++)
        {
            var current = arrayValues[i];
            current += prev;
            arrayValues[i] = current;
            prev = current;
        }

        return arrayValues;
    }

    /// <summary>
    /// Counts are read from the data as longs and drive the loops directly, so a count of 0 or less
    /// adds nothing. Reaching the end right after a literal block ends decoding.
    /// </summary>
    private List<long> RleDecode(List<long> rleSource)
    {
        var result = _resultValues;
        result.Clear();

        var index = 0;
        while (index < rleSource.Count)
        {
            var nonRepeatingCount = rleSource[index];
            index++;
            for (long nonRepeatingIndex = 0; nonRepeatingIndex < nonRepeatingCount; nonRepeatingIndex++)
            {
                AddLongWithValidateMaxLength(result, rleSource[index]);
                index++;
            }

            if (index >= rleSource.Count)
            {
                break;
            }

            var repeatingCount = rleSource[index];
            index++;
            var repeatingValue = rleSource[index];
            index++;
            for (long repeatingIndex = 0; repeatingIndex < repeatingCount; repeatingIndex++)
            {
                AddLongWithValidateMaxLength(result, repeatingValue);
            }
        }

        return result;
    }

    private static void AddLongWithValidateMaxLength(List<long> destination, long repeatingValue)
    {
        // The count is tested before adding, so up to MaxLength + 1 values fit.
        if (destination.Count > MaxLength)
        {
            throw new InvalidOperationException("Destination is too big");
        }

        destination.Add(repeatingValue);
    }
}
