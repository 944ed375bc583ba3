/*
 * Numeric conversions: clamping a long down to int.MaxValue, and megabytes to bytes.
 */
namespace LorbeRel.Shared
{
    internal static class NumericExtensions
    {
        public static int SafeLongToInt(this long longValue)
        {
            if (longValue <= int.MaxValue)
            {
                return (int)longValue;
            }

            return int.MaxValue;
        }

        public static long MegabytesToBytes(this int megabyteCount)
        {
            // The long literals make the multiplication 64-bit, so it cannot overflow int; 5 gives
            // 5,242,880.
            return megabyteCount * 1024L * 1024L;
        }
    }
}
