/*
 * Rounds durations to whole seconds or milliseconds, half away from zero, so 2.5 seconds gives 3.
 * Any result above int.MaxValue is capped at int.MaxValue.
 */
using System;

namespace LorbeRel.Shared
{
    internal static class TimeSpanExtensions
    {
        public static int TotalSecondsRounded(this TimeSpan timeSpan)
        {
            var seconds = Math.Round(timeSpan.TotalSeconds, MidpointRounding.AwayFromZero);

            return seconds <= int.MaxValue ? (int)seconds : int.MaxValue;
        }

        public static int TotalMilisecondsRounded(this TimeSpan timeSpan)
        {
            var miliSeconds = Math.Round(timeSpan.TotalMilliseconds, MidpointRounding.AwayFromZero);

            return miliSeconds <= int.MaxValue ? (int)miliSeconds : int.MaxValue;
        }
    }
}
