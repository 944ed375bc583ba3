/*
 * Declares one call per severity, including Warning, each taking an integer error code and a
 * message and returning a BridaLiaAnalyticsResult.
 */
using FendaTo.BridaLia.Enums;

namespace FendaTo.BridaLia.Interfaces
{
    public interface IBridaLiaAnalyticsLogger
    {
        BridaLiaAnalyticsResult LogLevelInfo(int errorCode, string message);

        BridaLiaAnalyticsResult LogLevelWarning(int errorCode, string message);

        BridaLiaAnalyticsResult LogLevelDebug(int errorCode, string message);

        BridaLiaAnalyticsResult LogLevelError(int errorCode, string message);

        BridaLiaAnalyticsResult LogLevelCritical(int errorCode, string message);
    }
}
