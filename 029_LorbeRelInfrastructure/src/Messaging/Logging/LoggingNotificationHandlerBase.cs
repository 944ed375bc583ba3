/*
 * Base for decorators that log the start and end of one wrapped notification handler, with the
 * handler's duration. The derived class supplies the type constraint and the INotificationHandler
 * interface; this base provides the matching Handle method.
 */
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.Messaging.Logging;

public abstract class LoggingNotificationHandlerBase<T>
    where T : INotification
{
    private readonly INotificationHandler<T> _handler;
    private readonly ILogger _logger;

    protected LoggingNotificationHandlerBase(INotificationHandler<T> handler, ILoggerFactory loggerFactory)
    {
        // GetType() is the concrete derived class, so the log category names the decorator
        // subclass rather than this base.
        _logger = loggerFactory.CreateLogger(GetType());
        _handler = handler;
    }

    public async Task Handle(T notification, CancellationToken cancellationToken)
    {
        _logger.LogDebug("Executing {Handler} for {Notification}", _handler.GetType().Name, notification.GetType().Name);
        var st = Stopwatch.StartNew();

        // A failure in the inner handler skips the "Finished" log, leaving only the "Executing"
        // line.
        await _handler.Handle(notification, cancellationToken).ConfigureAwait(false);

        st.Stop();
        _logger.LogDebug("Finished {Handler} for {Notification}, took {Time}ms",
            _handler.GetType().Name,
            notification.GetType().Name,
            st.ElapsedMilliseconds);
    }
}
