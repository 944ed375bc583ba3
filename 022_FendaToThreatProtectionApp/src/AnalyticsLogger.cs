using FendaTo.ThreatProtectionApp.Enums;
using FendaTo.ThreatProtectionApp.Interfaces;
using FendaTo.ThreatProtectionApp.Internal;

namespace FendaTo.ThreatProtectionApp
{
    /// <summary>
    /// Sends developer log events as the app's BridaLiaAnalyticsLogger does; a null message goes
    /// out as an empty string.
    /// </summary>
    public class AnalyticsLogger : IAnalyticsLogger
    {
        public ThreatProtectionAppAnalyticsResult LogIntegerValueWithMessage(int value, string message) =>
            Send(value, ThreatprotectionappLogLevel.ThreatprotectionappLogLevelInfo, message);

        /// <summary>
        /// The library has no warning level; warnings go out as errors, as in the app's logger.
        /// </summary>
        public ThreatProtectionAppAnalyticsResult LogLevelWarning(int errorCode, string message) =>
            Send(errorCode, ThreatprotectionappLogLevel.ThreatprotectionappLogLevelError, message);

        public ThreatProtectionAppAnalyticsResult LogLevelError(int errorCode, string message) =>
            Send(errorCode, ThreatprotectionappLogLevel.ThreatprotectionappLogLevelError, message);

        private static ThreatProtectionAppAnalyticsResult Send(int value, ThreatprotectionappLogLevel level, string message) =>
            AnalyticsResultHelper.ParseResult(
                moosethreatprotectionappcsharp.threatprotectionapp_send_developer_logging_log(value, level, message ?? ""));
    }
}
