/*
 * Routes events through an Autofac lifetime scope plus two in-memory subscriber lists, and queues
 * one-shot follow-up events. For each event type, the container services holding its handlers are
 * found once from the registry and cached; instances are resolved on every publish. The subscriber
 * lists share one lock and are copied before dispatch, so a handler may subscribe or unsubscribe
 * without changing the run in progress. Every publish variant ends in Dispatch.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Autofac.Core;
using BrareVan.Communication.InProcess.Autofac;
using BrareVan.Communication.InProcess.EventHandlers;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace BrareVan.Communication.InProcess;

/// <summary>
/// The in-process event bus. A published event reaches, in this order: the handlers the container
/// holds for its runtime type (<see cref="IEventHandler{T}"/>, <see cref="IUiEventHandler{T}"/>),
/// the subscribed handler instances, and the delegates given to <see cref="Subscribe{T}"/>.
/// Handlers run one after another; the first failure ends the publish and is thrown to the caller.
/// </summary>
public class InProcessEventFacade : IEventFacade
{
    private readonly ILifetimeScope _scope;
    private readonly InProcessMessagingConfiguration _configuration;
    private readonly ILogger _logger;
    /// <summary>
    /// Guards the three lists below; the service cache is a concurrent dictionary and does not use
    /// this lock.
    /// </summary>
    private readonly object _lock = new();
    /// <summary>
    /// Maps an event's runtime type to the services that hold its handlers. An entry is filled on
    /// the first publish of that type and never cleared, so it reflects the registry as it was
    /// then.
    /// </summary>
    private readonly ConcurrentDictionary<Type, Service[]> _handlerServices = new();
    private readonly List<object> _subscribedHandlers = new();
    private readonly List<DelegateSubscription> _subscriptions = new();
    /// <summary>
    /// One-shot follow-ups; each is removed the first time an event meets its condition.
    /// </summary>
    private readonly List<PendingContinuation> _continuations = new();

    /// <summary>
    /// A bus without a container: only subscribed handlers and delegates receive events.
    /// </summary>
    public InProcessEventFacade()
        : this(null, new InProcessMessagingConfiguration())
    {
    }

    /// <summary>
    /// scope may be null, as the parameterless constructor passes, and then no container handlers
    /// are found. A null configuration falls back to defaults, and a null logger factory to a no-op
    /// logger.
    /// </summary>
    public InProcessEventFacade(
        ILifetimeScope scope,
        InProcessMessagingConfiguration configuration,
        ILoggerFactory loggerFactory = null)
    {
        _scope = scope;
        _configuration = configuration ?? new InProcessMessagingConfiguration();
        _logger = (ILogger)loggerFactory?.CreateLogger<InProcessEventFacade>() ?? NullLogger.Instance;
    }

    /// <summary>
    /// Publish and PublishAsync behave the same: both return the Dispatch task, so awaiting either
    /// one surfaces the first handler exception.
    /// </summary>
    public Task Publish<T>(T @event, CancellationToken token = default) where T : IBaseEvent =>
        Dispatch(@event, token);

    public Task PublishAsync<T>(T @event, CancellationToken token = default) where T : IBaseEvent =>
        Dispatch(@event, token);

    public void PublishAndForget<T>(T @event, CancellationToken token = default) where T : IBaseEvent
    {
        // The task is discarded and PublishAndLog logs any failure, so nothing reaches the caller.
        // Handlers still run synchronously up to the first await that does not complete at once.
        _ = PublishAndLog(@event, token);
    }

    public Task PublishAfter<T, C>(Func<T, bool> condition, C continuation = default)
        where T : IBaseEvent
        where C : IBaseEvent
    {
        // A null continuation, the default for a reference type C, is replaced by a new C, which
        // needs a public parameterless constructor. For a value type C the default is never null,
        // so it is used as it is.
        var next = continuation == null ? Activator.CreateInstance<C>() : continuation;
        lock (_lock)
        {
            // The type test runs first, so the caller's condition only sees events of type T. When
            // the condition is met, next is dispatched as a full publish, which can fire further
            // continuations.
            _continuations.Add(new PendingContinuation(
                e => e is T typed && condition(typed),
                ct => Dispatch(next, ct)));
        }
        // Returns at once; past events are not checked, and only later publishes can meet the
        // condition.
        return Task.CompletedTask;
    }

    public void Subscribe<T>(Func<T, CancellationToken, Task> handler, SynchronizationContext synchronizationContext = null)
        where T : IBaseEvent
    {
        lock (_lock)
        {
            // The handler delegate is kept as the key for Unsubscribe. Accepts uses an is-test, so
            // a subscription for a base event type also receives derived events. Subscribing the
            // same delegate twice calls it twice per event, and one Unsubscribe removes both
            // entries.
            _subscriptions.Add(new DelegateSubscription(
                handler,
                e => e is T,
                (e, ct) => handler((T)e, ct),
                synchronizationContext));
        }
    }

    public void Unsubscribe<T>(Func<T, CancellationToken, Task> handler) where T : IBaseEvent
    {
        lock (_lock)
        {
            _subscriptions.RemoveAll(s => Equals(s.Key, handler));
        }
    }

    /// <summary>
    /// Adds an instance implementing <see cref="ISubscribedEventHandler{T}"/> or
    /// <see cref="ISubscribedUiEventHandler{T}"/>; adding it twice has no effect.
    /// </summary>
    public void SubscribeHandler(object handler)
    {
        lock (_lock)
        {
            if (!_subscribedHandlers.Contains(handler))
            {
                _subscribedHandlers.Add(handler);
            }
        }
    }

    public void UnsubscribeHandler(object handler)
    {
        lock (_lock)
        {
            // Removing a handler that is not in the list does nothing.
            _subscribedHandlers.Remove(handler);
        }
    }

    private async Task PublishAndLog(object @event, CancellationToken token)
    {
        try
        {
            await Dispatch(@event, token).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // A null event arrives here as the ArgumentNullException from Dispatch and is logged
            // with no event name.
            _logger.LogError(e, "Publishing {Event} failed", @event?.GetType().Name);
        }
    }

    private async Task Dispatch(object @event, CancellationToken token)
    {
        // The check runs inside an async method, so a null event faults the returned task instead
        // of throwing at the call.
        if (@event == null)
        {
            throw new ArgumentNullException(nameof(@event));
        }

        var eventType = @event.GetType();
        if (_configuration.UseAdditionalLogging)
        {
            _logger.LogDebug("Publishing {Event}", eventType.Name);
        }

        // Read once per publish. A null context means UI handlers run on the dispatching thread.
        var uiContext = _configuration.SynchronizationContextAccessor?.Invoke();
        // Records implementing methods already called for the current handler. A method that
        // serves both the plain and the UI interface, or several closed interfaces, therefore runs
        // once per instance. The set is cleared for each handler.
        var invoked = new HashSet<MethodInfo>();

        foreach (var handler in ResolveHandlers(eventType))
        {
            invoked.Clear();
            // Plain handlers get no context and run on the dispatching thread; the UI variant runs
            // on uiContext.
            await Invoke(handler, typeof(IEventHandler<>), @event, eventType, null, invoked, token);
            await Invoke(handler, typeof(IUiEventHandler<>), @event, eventType, uiContext, invoked, token);
        }

        object[] subscribed;
        DelegateSubscription[] subscriptions;
        lock (_lock)
        {
            subscribed = _subscribedHandlers.ToArray();
            subscriptions = _subscriptions.ToArray();
        }

        foreach (var handler in subscribed)
        {
            invoked.Clear();
            await Invoke(handler, typeof(ISubscribedEventHandler<>), @event, eventType, null, invoked, token);
            await Invoke(handler, typeof(ISubscribedUiEventHandler<>), @event, eventType, uiContext, invoked, token);
        }

        // Each accepted delegate runs on its own context, or inline when it has none, and is
        // awaited before the next one.
        foreach (var subscription in subscriptions.Where(s => s.Accepts(@event)))
        {
            await RunOn(subscription.Context, () => subscription.Handle(@event, token));
        }

        List<PendingContinuation> due;
        lock (_lock)
        {
            // Continuations are checked only after every handler for this event has finished. If a
            // handler throws, this point is never reached and matching continuations stay queued.
            // Matching ones are removed before any of them publishes, so each fires at most once.
            due = _continuations.Where(c => c.Condition(@event)).ToList();
            _continuations.RemoveAll(due.Contains);
        }

        foreach (var continuation in due)
        {
            // Each follow-up is a full Dispatch, awaited in turn. Its handlers finish before the
            // next follow-up starts and before this publish completes.
            await continuation.Publish(token);
        }
    }

    /// <summary>
    /// Handler classes registered under their own services keep the lifetime of that registration;
    /// handlers registered as the handler interface itself (open generics included) are resolved
    /// as such. An instance found both ways is called once.
    /// </summary>
    private IEnumerable<object> ResolveHandlers(Type eventType)
    {
        if (_scope == null)
        {
            return Array.Empty<object>();
        }

        var handlers = new List<object>();
        // TryResolveService skips services this scope cannot resolve, and Contains drops an
        // instance that has already been found.
        foreach (var service in _handlerServices.GetOrAdd(eventType, FindHandlerServices))
        {
            if (_scope.TryResolveService(service, out var instance) && !handlers.Contains(instance))
            {
                handlers.Add(instance);
            }
        }

        // Asks the scope for every IEventHandler and IUiEventHandler closed over the event's
        // runtime type, so open generic registrations are included as well.
        foreach (var open in new[] { typeof(IEventHandler<>), typeof(IUiEventHandler<>) })
        {
            var enumerable = typeof(IEnumerable<>).MakeGenericType(open.MakeGenericType(eventType));
            // Resolving an IEnumerable gives an empty sequence, not a failure, when nothing is
            // registered.
            foreach (var instance in (IEnumerable)_scope.Resolve(enumerable))
            {
                if (!handlers.Contains(instance))
                {
                    handlers.Add(instance);
                }
            }
        }

        return handlers;
    }

    private Service[] FindHandlerServices(Type eventType)
    {
        // Called through GetOrAdd, so it normally runs once per event type and scans the whole
        // registry. Concurrent first publishes may each run it, and one result is kept.
        var registrations = _scope.ComponentRegistry.Registrations
            .Where(r => HandlerTypes.HandlesResolved(r.Activator.LimitType, eventType))
            .ToList();

        // A scanned default registration is used only where no other registration builds the class.
        // It is resolved as the class itself where it is registered so: an interface it shares with
        // other classes resolves to the last of them.
        return registrations
            .GroupBy(r => r.Activator.LimitType)
            .Select(g => g.FirstOrDefault(r => !r.Metadata.ContainsKey(HandlerTypes.ScannedMetadataKey)) ?? g.First())
            .Select(r => r.Services.FirstOrDefault(s => s is IServiceWithType t && t.ServiceType == r.Activator.LimitType)
                ?? r.Services.FirstOrDefault(s => s is IServiceWithType))
            .Where(s => s != null)
            .ToArray();
    }

    private static async Task Invoke(
        object handler,
        Type openInterface,
        object @event,
        Type eventType,
        SynchronizationContext context,
        HashSet<MethodInfo> invoked,
        CancellationToken token)
    {
        // Checks every interface of the concrete class and keeps closed forms of openInterface
        // whose event argument accepts eventType. A handler for IEventHandler<BaseEvent> therefore
        // also runs for a derived event.
        foreach (var closed in handler.GetType().GetInterfaces())
        {
            if (!closed.IsGenericType ||
                closed.GetGenericTypeDefinition() != openInterface ||
                !closed.GetGenericArguments()[0].IsAssignableFrom(eventType))
            {
                continue;
            }

            // The interface map links the interface method to the class's implementation; index 0
            // is taken as Handle.
            var map = handler.GetType().GetInterfaceMap(closed);
            var target = map.TargetMethods[0];
            // A method already called for this handler in this publish is skipped.
            if (!invoked.Add(target))
            {
                continue;
            }

            var method = map.InterfaceMethods[0];
            // Invoking through the interface method also reaches explicit implementations. Each
            // call is awaited before the next interface is checked.
            await RunOn(context, () => InvokeHandle(method, handler, @event, token));
        }
    }

    private static Task InvokeHandle(MethodInfo method, object handler, object @event, CancellationToken token)
    {
        try
        {
            // The arguments are passed as (event, token). A synchronous exception from the handler
            // arrives wrapped in TargetInvocationException.
            return (Task)method.Invoke(handler, new[] { @event, token });
        }
        catch (TargetInvocationException e) when (e.InnerException != null)
        {
            // Rethrows the handler's own exception with its original stack trace, so callers see
            // it unwrapped; the throw that follows is never reached.
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
    }

    private static Task RunOn(SynchronizationContext context, Func<Task> action)
    {
        // Runs inline when there is no context or the caller is already on it, so no Post round
        // trip is made.
        if (context == null || context == SynchronizationContext.Current)
        {
            return action();
        }

        // RunContinuationsAsynchronously stops the awaiting publish from resuming inside the
        // posted callback on the context's thread.
        var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        // The posted lambda is async void, so every exception is caught and moved onto the task. A
        // failing handler then surfaces to the awaiting publish rather than on the context.
        context.Post(async _ =>
        {
            try
            {
                await action();
                completion.SetResult(true);
            }
            catch (Exception e)
            {
                completion.SetException(e);
            }
        }, null);
        return completion.Task;
    }

    /// <summary>
    /// Key holds the original delegate and exists only for Unsubscribe; Accepts and Handle wrap it
    /// with the type test and cast.
    /// </summary>
    private sealed record DelegateSubscription(
        object Key,
        Func<object, bool> Accepts,
        Func<object, CancellationToken, Task> Handle,
        SynchronizationContext Context);

    /// <summary>
    /// Condition already includes the type test; Publish dispatches the follow-up event.
    /// </summary>
    private sealed record PendingContinuation(
        Func<object, bool> Condition,
        Func<CancellationToken, Task> Publish);
}
