using System;

namespace ThreatProtection.Wrapper.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Seconds since 1970-01-01 UTC, the library's time unit.
        /// </summary>
        public static long ToUnixTime(this DateTimeOffset dateTime) => dateTime.ToUnixTimeSeconds();
    }
}
