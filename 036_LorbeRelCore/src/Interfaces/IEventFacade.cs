using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Interfaces;

/// <summary>
/// The client's event facade: the in-process facade narrowed to the client's own messages, plus
/// the Caliburn.Micro era members (object subscribers, error publishing) older callers use.
/// An event that is only an in-process event is published through the base interface.
/// </summary>
public interface IEventFacade : BrareVan.Communication.InProcess.IEventFacade
{
    new Task Publish<T>(T @event, CancellationToken token = default) where T : IEvent;

    /// <summary>
    /// Completes once every handler has run; the handlers run on the UI thread.
    /// </summary>
    Task PublishOnUIThreadAsync<T>(T message, CancellationToken token = default) where T : BrareVan.Communication.InProcess.IBaseEvent;

    new Task PublishAsync<T>(T @event, CancellationToken token = default) where T : IBaseEvent;

    new Task PublishAfter<T, C>(Func<T, bool> condition, C continuation = default)
        where T : IBaseEvent
        where C : IBaseEvent;

    void Subscribe<TNotification>(Func<TNotification, CancellationToken, Task> handler)
        where TNotification : class, IBaseEvent;

    new void Unsubscribe<TNotification>(Func<TNotification, CancellationToken, Task> handler)
        where TNotification : class, IBaseEvent;

    /// <summary>
    /// Publishes any message on the UI thread without waiting: Caliburn.Micro subscribers receive
    /// it, and the in-process handlers too when it is an in-process event.
    /// </summary>
    void Publish(object message);

    /// <summary>
    /// Subscribes an object's Caliburn.Micro IHandle&lt;T&gt; implementations.
    /// </summary>
    void Subscribe(object subscriber);

    void Unsubscribe(object subscriber);

    Task PublishOnBackgroundThreadAsync(object message);

    /// <summary>
    /// Runs the action; a core or cancellation exception becomes a ConnectionErrorMessage.
    /// </summary>
    Task PublishOnConnectionError(Func<Task> action);
}
