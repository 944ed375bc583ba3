/*
 * Converts floating-point values to int, clamping to the int range, and converts megabytes to
 * bytes.
 */
namespace LorbeRel.Shared;

public static class NumericExtensions
{
    private const double Int32MinValue = int.MinValue;
    private const double Int32MaxValue = int.MaxValue;

    /// <summary>
    /// Values beyond either int bound clamp to that bound; in-range values truncate toward zero, so
    /// -2.7 gives -2.
    /// </summary>
    public static int SafeToInt(this double doubleValue)
    {
        if (doubleValue < 0)
        {
            return doubleValue < Int32MinValue ? int.MinValue : (int)doubleValue;
        }
        else
        {
            return doubleValue > Int32MaxValue ? int.MaxValue : (int)doubleValue;
        }
    }
    
    /// <summary>
    /// The float is widened to double for comparison against the same bounds.
    /// </summary>
    public static int SafeToInt(this float floatValue)
    {
        if (floatValue < 0)
        {
            return floatValue < Int32MinValue ? int.MinValue : (int)floatValue;
        }
        else
        {
            return floatValue > Int32MaxValue ? int.MaxValue : (int)floatValue;
        }
    }
    
    /// <summary>
    /// Multiplying as long prevents int overflow, so 5 gives 5,242,880.
    /// </summary>
    public static long MegabytesToBytes(this int megabyteCount) => 1024L * 1024L * megabyteCount;
}
