/*
 * Malformed-connection-analytics exception whose message is just the given reason.
 */
namespace LorbeRel.Application.Services.Notifications.Analytics.Connection;

public class ConnectionAnalyticsNotSentException(string reason) : MalformedConnectionAnalyticsException(reason);
