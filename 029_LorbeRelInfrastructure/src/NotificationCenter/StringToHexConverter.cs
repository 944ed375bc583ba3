/*
 * Turns byte arrays into lowercase hexadecimal text, two characters per byte.
 */
using System;

namespace LorbeRel.Infrastructure.NotificationCenter;

internal static class StringToHexConverter
{
    /// <summary>
    /// Convert.ToHexString emits uppercase, so {0xAB, 0x01} becomes "ab01".
    /// </summary>
    public static string ByteArrayToHexViaLookup32(byte[] bytes)
        => Convert.ToHexString(bytes).ToLowerInvariant();
}
