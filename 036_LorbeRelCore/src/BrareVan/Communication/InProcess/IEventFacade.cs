using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.InProcess;

public interface IEventFacade
{
    /// <summary>
    /// Runs every handler of the event and completes when all of them have completed.
    /// </summary>
    Task Publish<T>(T @event, CancellationToken token = default) where T : IBaseEvent;

    Task PublishAsync<T>(T @event, CancellationToken token = default) where T : IBaseEvent;

    /// <summary>
    /// Starts the publish without waiting for it; handler failures are logged, not thrown.
    /// </summary>
    void PublishAndForget<T>(T @event, CancellationToken token = default) where T : IBaseEvent;

    /// <summary>
    /// Publishes <paramref name="continuation"/> (a new C when none is given) once, after the
    /// next T for which <paramref name="condition"/> holds has been handled.
    /// </summary>
    Task PublishAfter<T, C>(Func<T, bool> condition, C continuation = default)
        where T : IBaseEvent
        where C : IBaseEvent;

    /// <summary>
    /// Adds a delegate handler for T. With a synchronization context the handler is run on it.
    /// </summary>
    void Subscribe<T>(Func<T, CancellationToken, Task> handler, SynchronizationContext synchronizationContext = null)
        where T : IBaseEvent;

    void Unsubscribe<T>(Func<T, CancellationToken, Task> handler) where T : IBaseEvent;
}
