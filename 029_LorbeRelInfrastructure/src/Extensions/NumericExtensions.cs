/*
 * Converts floating-point values to int by clamping to the int range instead of overflowing, and
 * scales megabytes to bytes.
 */
namespace LorbeRel.Infrastructure.Extensions;

public static class NumericExtensions
{
    public static int SafeToInt(this double doubleValue) => doubleValue switch
    {
        <= int.MinValue => int.MinValue,
        >= int.MaxValue => int.MaxValue,
        _ => (int)doubleValue
    };

    public static int SafeToInt(this float floatValue) => floatValue switch
    {
        <= int.MinValue => int.MinValue,
        >= int.MaxValue => int.MaxValue,
        _ => (int)floatValue
    };

    /// <summary>
    /// Multiplies as long so large counts do not overflow int; for example, 2 gives 2097152.
    /// </summary>
    public static long MegabytesToBytes(this int megabyteCount) => 1048576L * megabyteCount;
}
