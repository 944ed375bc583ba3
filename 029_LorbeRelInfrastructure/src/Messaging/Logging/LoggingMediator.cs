/*
 * Decorates an IMediator and forwards every call to the inner mediator unchanged. Only the generic
 * Publish adds behaviour: it logs a debug line before publishing and another after, with the
 * elapsed milliseconds measured by a stopwatch. Send, CreateStream and the object-typed Publish
 * are forwarded with no logging and no timing.
 */
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.Messaging.Logging;

public class LoggingMediator : IMediator
{
    private readonly IMediator _mediator;
    private readonly ILogger<LoggingMediator> _logger;

    public LoggingMediator(IMediator mediator, ILogger<LoggingMediator> logger)
    {
        _mediator = mediator;
        _logger = logger;
    }

    public Task<TResponse> Send<TResponse>(IRequest<TResponse> request, CancellationToken cancellationToken = default) =>
        _mediator.Send(request, cancellationToken);

    public Task<object?> Send(object request, CancellationToken cancellationToken = default) =>
        _mediator.Send(request, cancellationToken);

    public Task Send<TRequest>(TRequest request, CancellationToken cancellationToken = default) where TRequest : IRequest =>
        _mediator.Send(request, cancellationToken);

    public IAsyncEnumerable<TResponse> CreateStream<TResponse>(IStreamRequest<TResponse> request, CancellationToken cancellationToken = default) =>
        _mediator.CreateStream(request, cancellationToken);

    public IAsyncEnumerable<object?> CreateStream(object request, CancellationToken cancellationToken = default) =>
        _mediator.CreateStream(request, cancellationToken);

    public Task Publish(object notification, CancellationToken cancellationToken = default) =>
        _mediator.Publish(notification, cancellationToken);

    public async Task Publish<TNotification>(TNotification notification, CancellationToken cancellationToken = default)
        where TNotification : INotification
    {
        // Uses the runtime type name, so a notification passed as a base type is logged under its
        // concrete class.
        var typeName = notification.GetType().Name;

        _logger.LogDebug("Handling {Notification}", typeName);
        var st = Stopwatch.StartNew();

        // If a handler throws, the exception propagates and the finishing log line is never
        // written.
        await _mediator.Publish(notification, cancellationToken).ConfigureAwait(false);

        st.Stop();
        // Example: a publish taking 37 ms logs "took 37ms"; the value is whole milliseconds.
        _logger.LogDebug("Finished handling {Notification}, took {Time}ms", typeName, st.ElapsedMilliseconds);
    }
}
