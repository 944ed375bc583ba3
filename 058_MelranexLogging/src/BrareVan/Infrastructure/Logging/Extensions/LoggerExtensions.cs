using System;
using Microsoft.Extensions.Logging;

namespace BrareVan.Infrastructure.Logging.Extensions
{
    /// <summary>
    /// Logging calls with a meaning beyond their level; the event id tells log routing which is
    /// which (user journey, error to report, line for reports).
    /// </summary>
    public static class LoggerExtensions
    {
        private static readonly EventId UserJourneyEvent = new EventId(9001, "UserJourney");
        private static readonly EventId ErrorReport = new EventId(9002, "ErrorReport");
        private static readonly EventId ForReport = new EventId(9003, "ForReport");

        public static void LogUserJourneyEvent(this ILogger logger, string eventName)
        {
            logger.LogInformation(UserJourneyEvent, "UserJourney event: {EventName}", eventName);
        }

        public static void LogErrorReport(this ILogger logger, Exception exception, string message, params object?[] args)
        {
            logger.LogError(ErrorReport, exception, message, args);
        }

        public static void LogInformationForReport(this ILogger logger, string message, params object?[] args)
        {
            logger.LogInformation(ForReport, message, args);
        }

        public static void LogWarningForReport(this ILogger logger, string message, params object?[] args)
        {
            logger.LogWarning(ForReport, message, args);
        }
    }
}
