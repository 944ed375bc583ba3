/*
 * Wraps a notification handler and picks, once at construction, how its Handle calls run. UI
 * handlers go through the dispatcher at a fixed priority, background handlers are queued on the
 * thread pool, and any other handler is called directly on the publishing thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Infrastructure.Messaging.Decorators;

public class ThreadAwareEventDecorator<T> : INotificationHandler<T>
    where T : IBaseEvent
{
    private const int DispatcherPriority = 9;
    private readonly Func<T, CancellationToken, Task> _handler;
    private readonly IDispatcher _dispatcher;

    public ThreadAwareEventDecorator(INotificationHandler<T> handler, IDispatcher dispatcher)
    {
        _handler = CreateThreadAwareHandler(handler);
        _dispatcher = dispatcher;
    }

    public Task Handle(T notification, CancellationToken cancellationToken)
    {
        return _handler(notification, cancellationToken);
    }

    private Func<T, CancellationToken, Task> CreateThreadAwareHandler(INotificationHandler<T> originalHandler)
    {
        // Case order matters: a handler implementing both interfaces is treated as a UI handler.
        switch (originalHandler)
        {
            case IUiEventHandler<T> _:
                // The lambda reads _dispatcher when invoked, so assigning it after this method
                // returns in the constructor is fine.
                return (n, ct) => _dispatcher.InvokeAsync(() => originalHandler.Handle(n, ct), DispatcherPriority);
            case IEventHandler<T> _:
                // If the token is already cancelled, Task.Run returns a cancelled task and the
                // handler never runs.
                return (n, ct) => Task.Run(() => originalHandler.Handle(n, ct), ct);
            default:
                return originalHandler.Handle;
        }
    }
}
