/*
 * Adds no behaviour of its own: it hands the wrapped handler and logger factory to
 * LoggingNotificationHandlerBase<T>, for event types only.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Infrastructure.Messaging.Logging;

public class LoggingBackgroundNotificationHandler<T> : LoggingNotificationHandlerBase<T>, INotificationHandler<T> where T : IEvent
{
    public LoggingBackgroundNotificationHandler(INotificationHandler<T> handler, ILoggerFactory loggerFactory)
        : base(handler, loggerFactory)
    {
    }
}
