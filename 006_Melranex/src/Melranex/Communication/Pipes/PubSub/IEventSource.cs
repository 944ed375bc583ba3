using System;
using System.Threading;
using System.Threading.Tasks;

namespace Melranex.Communication.Pipes.PubSub
{
    /// <summary>
    /// Publishes an event to its subscribers.
    /// </summary>
    public interface IEventSource
    {
        Task Publish<TEvent>(TEvent message, Func<PipeError, Exception> toException, CancellationToken ct);

        Task Publish<TEvent>(TEvent message, CancellationToken ct = default);
    }
}
