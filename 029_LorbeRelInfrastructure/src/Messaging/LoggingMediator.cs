/*
 * Wraps another mediator and passes every call to it unchanged. The only addition is in the
 * generic Publish, which writes a debug line before dispatch and another after handlers finish,
 * with the elapsed milliseconds. Requests and non-generic publishes are not logged or timed.
 */
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Infrastructure.Messaging
{
    public class LoggingMediator : IMediator
    {
        private readonly IMediator _mediator;

        private static readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public LoggingMediator(IMediator mediator)
        {
            _mediator = mediator;
        }

        public Task<TResponse> Send<TResponse>(
            IRequest<TResponse> request,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return _mediator.Send(request, cancellationToken);
        }

        public Task<object> Send(
            object request,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return _mediator.Send(request, cancellationToken);
        }

        public Task Publish(
            object notification,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return _mediator.Publish(notification, cancellationToken);
        }

        public async Task Publish<TNotification>(
            TNotification notification,
            CancellationToken cancellationToken = default(CancellationToken))
            where TNotification : INotification
        {
            // Uses the runtime type, so a notification held through a base type is still logged
            // under its concrete name.
            string notificationTypeName = notification.GetType().Name;
            _log.Debug("Handling {notification}", notificationTypeName);
            
            var sw = Stopwatch.StartNew();
            // If a handler throws, the exception propagates and the finishing log line is never
            // written.
            await _mediator.Publish(notification,cancellationToken).ConfigureAwait(false);
            sw.Stop();
            _log.Debug("Finished handling {notification}, took {time}ms", notificationTypeName, sw.ElapsedMilliseconds);
        }
    }
}
