/*
 * Exception for a connection attempt that got no result in time. For example, a 30-second timeout
 * reads "within 30 seconds" in the message, followed by the current step.
 */
using System;

namespace LorbeRel.Application.Services.Notifications.Analytics.Connection;

public class AbandonedConnectionAttemptException : MalformedConnectionAnalyticsException
{
    public AbandonedConnectionAttemptException(ConnectionHandlingStep currentStep, TimeSpan timeout)
        : base($"Connection got no result within {timeout.TotalSeconds} seconds while at step {currentStep}")
    {
    }
}
