/*
 * Turns an RSV string back into ints in three stages. Characters become sign-decoded numbers, run
 * blocks are optionally expanded, and running sums undo the delta step. Both lists are fields
 * reused by every call, so calls on one instance must not overlap. ToArray copies the final list,
 * so a returned array does not change later.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace LorbeRel.Core.Models.Servers.Compact.Model.Compact.LongValues;

public class RsvIntReader
{
    private readonly List<int> _resultStringInts = new();
    private readonly List<int> _resultInts = new();

    public int[] ReadAndDecodeRleInts(string rsvValues, bool rleDecode = true)
    {
        return ReadAndDecodeRleInts(rsvValues.AsSpan(), rleDecode);
    }

    public int[] ReadAndDecodeRleInts(in ReadOnlySpan<char> rsvValues, bool rleDecode = true)
    {
        var intValues = ReadNumberSequenceInts(rsvValues);
        // Passing rleDecode false skips the run expansion, for input that was written without
        // RleEncode.
        return DecodeDeltaSeq(rleDecode ? RleDecode(intValues) : intValues).ToArray();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private List<int> ReadNumberSequenceInts(in ReadOnlySpan<char> sourceDigits)
    {
        var lookup = Rsv64Long.Lookup;
        var result = _resultStringInts;
        result.Clear();
        long longItem = 0;
        var indentCount = 0;
        foreach (var sourceDigit in sourceDigits)
        {
            // Each character carries 5 data bits in its low bits and an end flag in bit 32. Digits
            // arrive least significant first, so each is shifted 5 bits further left than the
            // last. Example: 'i' (8) then 'M' (38, end flag set) gives 8 + (6 << 5) = 200, which
            // decodes to 100.
            long sourceItem = lookup[sourceDigit];
            var isEndSequence = (sourceItem & 32) != 0;
            var partialLong = (sourceItem & 31) << indentCount;
            indentCount += 5;
            longItem += partialLong;
            if (!isEndSequence)
            {
                continue;
            }

            // Uses the long reader's sign decoding, then narrows the result to int.
            var item = RsvLongReader.DecodeSignedNumber(longItem);
            AddLongWithValidateMaxLength(result, (int)item);
            longItem = 0;
            indentCount = 0;
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static List<int> DecodeDeltaSeq(List<int> arrayValues)
    {
        if (arrayValues.Count == 0)
        {
            return arrayValues;
        }

        var size = arrayValues.Count;
        var prev = arrayValues[0];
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

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private List<int> RleDecode(List<int> rleSource)
    {
        var result = _resultInts;
        result.Clear();

        var index = 0;
        while (index < rleSource.Count)
        {
            var nonRepeatingCount = rleSource[index];
            index++;
            for (var nonRepeatingIndex = 0; nonRepeatingIndex < nonRepeatingCount; nonRepeatingIndex++)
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
            for (var repeatingIndex = 0; repeatingIndex < repeatingCount; repeatingIndex++)
            {
                AddLongWithValidateMaxLength(result, repeatingValue);
            }
        }

        return result;
    }

    private static void AddLongWithValidateMaxLength(List<int> destination, int repeatingValue)
    {
        // The count is checked before the add, so a list can grow to 50001 entries before the next
        // add throws.
        if (destination.Count > 50000)
        {
            throw new InvalidOperationException("Destination is too big");
        }

        destination.Add(repeatingValue);
    }
}
