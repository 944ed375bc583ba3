namespace LorbeRel.Core.Common;

public static class StringToHexConverter
{
    private static readonly uint[] _lookup32 = CreateLookup32();

    /// <summary>
    /// Fastest method to bytes-to-hex, requires extra memory for lookup table
    /// </summary>
    /// <param name="bytes">Bytes to convert</param>
    /// <returns>Hex string form of bytes</returns>
    public static string ByteArrayToHexViaLookup32(byte[] bytes)
    {
        // Each entry packs both hex chars of a byte: low 16 bits first char, high 16 bits second.
        var lookup32 = _lookup32;
        // An empty input gives an empty string.
        var result = new char[bytes.Length * 2];
        for (var i = 0; i < bytes.Length; i++)
        {
            var packedChars = lookup32[bytes[i]];
            result[2 * i] = (char)packedChars;
            result[2 * i + 1] = (char)(packedChars >> 16);
        }
        return new string(result);
    }

    private static uint[] CreateLookup32()
    {
        var result = new uint[256];
        for (var i = 0; i < 256; i++)
        {
            string hex = i.ToString("x2");
            // E.g. 171 gives "ab": 'a' in the low half, 'b' shifted into the high half.
            result[i] = hex[0] + ((uint)hex[1] << 16);
        }
        return result;
    }
}
