/*
 * Converts a long to int, capping anything above int.MaxValue, so 3000000000 becomes 2147483647.
 */
namespace LorbeRel.Shared
{
    internal static class NumericExtensions
    {
        public static int SafeLongToInt(this long longValue)
        {
            return longValue <= int.MaxValue
                ? (int)longValue
                : int.MaxValue;
        }
    }
}
