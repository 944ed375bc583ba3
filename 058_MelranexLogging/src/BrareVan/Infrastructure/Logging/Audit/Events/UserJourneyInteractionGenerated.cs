using System;

namespace BrareVan.Infrastructure.Logging.Audit.Events
{
    /// <summary>
    /// A user journey event (LoggerExtensions.LogUserJourneyEvent) as published to subscribers.
    /// </summary>
    public record UserJourneyInteractionGenerated(string EventName, DateTimeOffset Timestamp);
}
