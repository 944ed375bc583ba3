/*
 * Sends an exception to developer analytics as one error-level event. The event carries the
 * caller's message and the exception's type name and message. It also carries the exception's full
 * ToString text, which includes the stack trace and any inner exceptions.
 */
using FendaTo.Core.Interfaces;

namespace ThreatProtectionService.Infrastructure.Extensions;

public static class DeveloperAnalyticsExtensions
{
    public static void SendExceptionEvent(
        this IDeveloperAnalytics developerAnalytics,
        string message,
        Exception exception)
    {
        developerAnalytics.SendDeveloperAnalyticsEvent(new Dictionary<string, object>()
        {
            { "Message", message },
            { "Level", "Error" },
            { "ExceptionType", exception.GetType().Name },
            { "ExceptionMessage", exception.Message },
            { "ExceptionStackTrace", exception.ToString() },
        });
    }
}
