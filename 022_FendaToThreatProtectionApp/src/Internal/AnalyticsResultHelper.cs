/*
 * Maps a native library's uint status code onto ThreatProtectionAppAnalyticsResult.
 */
using System;
using FendaTo.ThreatProtectionApp.Enums;

namespace FendaTo.ThreatProtectionApp.Internal
{
    internal static class AnalyticsResultHelper
    {
        /// <summary>
        /// A code with no matching member becomes Unknown.
        /// </summary>
        public static ThreatProtectionAppAnalyticsResult ParseResult(uint libResponse) =>
            Enum.IsDefined(typeof(ThreatProtectionAppAnalyticsResult), (int)libResponse)
                ? (ThreatProtectionAppAnalyticsResult)(int)libResponse
                : ThreatProtectionAppAnalyticsResult.Unknown;
    }
}
