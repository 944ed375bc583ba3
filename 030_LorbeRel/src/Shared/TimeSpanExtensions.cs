/*
 * Rounds a TimeSpan to whole seconds or milliseconds, with halves rounded away from zero and
 * results capped at int.MaxValue; for example, 2.5 seconds gives 3.
 */
using System;

namespace LorbeRel.Shared
{
    internal static class TimeSpanExtensions
    {
        public static int TotalSecondsRounded(this TimeSpan timeSpan)
        {
            double roundedSeconds = Math.Round(timeSpan.TotalSeconds, MidpointRounding.AwayFromZero);
            // Adding 0.0 makes the bound a double, so the check happens before the cast and
            // oversized values become int.MaxValue.
            return roundedSeconds <= int.MaxValue + 0.0
                ? (int)roundedSeconds
                : int.MaxValue;
        }

        public static int TotalMilisecondsRounded(this TimeSpan timeSpan)
        {
            double roundedMiliseconds = Math.Round(timeSpan.TotalMilliseconds, MidpointRounding.AwayFromZero);
            return roundedMiliseconds <= int.MaxValue + 0.0
                ? (int)roundedMiliseconds
                : int.MaxValue;
        }
    }
}
