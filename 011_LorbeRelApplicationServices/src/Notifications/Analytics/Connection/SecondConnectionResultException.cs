/*
 * Raised when a second result reaches a connection that already has one; the message names both
 * results, the later one first.
 */
namespace LorbeRel.Application.Services.Notifications.Analytics.Connection;

public class SecondConnectionResultException : MalformedConnectionAnalyticsException
{
    public SecondConnectionResultException(ConnectionHandlingStep firstResult, ConnectionHandlingStep secondResult)
        : base($"Connection result {secondResult} came after result {firstResult}")
    {
    }
}
