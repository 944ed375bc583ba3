/*
 * Rounds TimeSpan totals half away from zero into ints, capping at int.MaxValue.
 */
using System;

namespace LorbeRel.Shared
{
    internal static class TimeSpanExtensions
    {
        public static int TotalSecondsRounded(this TimeSpan timeSpan)
        {
            // Half away from zero: 1.5 s gives 2 and 2.5 s gives 3.
            var totalSecondsRounded = Math.Round(timeSpan.TotalSeconds, MidpointRounding.AwayFromZero);
            if (totalSecondsRounded > int.MaxValue)
            {
                return int.MaxValue;
            }

            return (int)totalSecondsRounded;
        }

        public static int TotalMilisecondsRounded(this TimeSpan timeSpan)
        {
            // Same rule in milliseconds: 2.5 ms gives 3.
            var totalSecondsRounded = Math.Round(timeSpan.TotalMilliseconds, MidpointRounding.AwayFromZero);
            if (totalSecondsRounded > int.MaxValue)
            {
                return int.MaxValue;
            }

            return (int)totalSecondsRounded;
        }
    }
}
