/*
 * Clamps longs above int.MaxValue, so 3,000,000,000 becomes 2,147,483,647. Converts megabytes
 * using long arithmetic, so 3000 gives 3,145,728,000 bytes.
 */
namespace LorbeRel.Shared
{
    internal static class NumericExtensions
    {
        private const long MB = 1048576;

        public static int SafeLongToInt(this long longValue)
        {
            return longValue > int.MaxValue ? int.MaxValue : (int)longValue;
        }

        public static long MegabytesToBytes(this int megabyteCount)
        {
            return MB * megabyteCount;
        }
    }
}
