using FendaTo.ThreatProtectionApp.Enums;

namespace FendaTo.ThreatProtectionApp.Interfaces
{
    /// <summary>
    /// Developer log events of the Threat Protection service, sent through its analytics library.
    /// </summary>
    public interface IAnalyticsLogger
    {
        ThreatProtectionAppAnalyticsResult LogIntegerValueWithMessage(int value, string message);

        ThreatProtectionAppAnalyticsResult LogLevelWarning(int errorCode, string message);

        ThreatProtectionAppAnalyticsResult LogLevelError(int errorCode, string message);
    }
}
