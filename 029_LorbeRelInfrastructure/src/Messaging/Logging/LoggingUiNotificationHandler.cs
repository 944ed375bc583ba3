using MediatR;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Infrastructure.Messaging.Logging;

/// <summary>
/// Applies the timing and logging base to handlers of UI events only, through the IUiEvent
/// constraint.
/// </summary>
public class LoggingUiNotificationHandler<T> : LoggingNotificationHandlerBase<T>, INotificationHandler<T>
    where T : IUiEvent
{
    public LoggingUiNotificationHandler(INotificationHandler<T> handler, ILoggerFactory loggerFactory) : base(handler,
        loggerFactory)
    {
    }
}
