// Stand-in for the pipe transport behind these interfaces, which no part holds: commands, events
// and queries reach the handlers registered in this process; a command or query that none of them
// takes goes to the other processes' hubs that pipe discovery finds (IPipeHubReceiver, which each
// process's IPC server serves from its hub). One that no handler anywhere takes fails with
// PipeInvalidOperationException, as when nothing on the other side of the pipe handles it (callers
// with a gRPC fallback, such as ServiceChannelStatusClient, then use it). Events stay in this process.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Discovery;
using Melranex.Communication.Ipc.Discovery.PubSub;
using Newtonsoft.Json;

namespace Melranex.Communication.Pipes.PubSub;

/// <summary>
/// One hub for both sides of the pipe commands, events and queries of this process. A handler's
/// failure reaches the caller as PipeServerException, a timeout as PipeTimeoutException and a
/// cancellation as a cancelled PipeOperationException; with toException the caller gets the
/// exception it makes from the PipeError instead.
/// </summary>
public sealed class InProcessPipeHub : ICommandSource, ICommandTarget, IEventSource, IEventTarget, IQuery,
    IPipeHubReceiver, IGrpcService<IPipeHubReceiver>
{
    /// <summary>
    /// How long a query of a deferred type waits for its handler when the caller gives no timeout.
    /// </summary>
    private static readonly TimeSpan DeferredHandlerWait = TimeSpan.FromSeconds(5);

    private static readonly PipePublicName InProcess = new("in-process");

    private readonly ConcurrentDictionary<Type, Func<object, CancellationToken, Task>> _commands = new();
    private readonly ConcurrentDictionary<(Type Query, Type Result), Func<object, CancellationToken, Task<object>>> _queries = new();
    private readonly ConcurrentDictionary<(Type Query, Type Result), TaskCompletionSource<bool>> _deferred = new();
    private readonly Dictionary<Type, List<Delegate>> _subscribers = new();
    private readonly IPipeDiscovery _discovery;

    public InProcessPipeHub()
    {
    }

    public InProcessPipeHub(IPipeDiscovery discovery) => _discovery = discovery;

    public Task Command<TCommand>(TCommand command, Func<PipeError, Exception> toException, CancellationToken ct) =>
        Run(async token =>
        {
            if (!_commands.TryGetValue(typeof(TCommand), out var handler))
            {
                if (await AskPeers(peer => peer.ReceiveCommand(typeof(TCommand).FullName, JsonConvert.SerializeObject(command))).ConfigureAwait(false) != null)
                {
                    return true;
                }

                throw new PipeInvalidOperationException($"No handler of the command {typeof(TCommand).Name} in this process");
            }

            await handler(command, token).ConfigureAwait(false);
            return true;
        }, null, toException, ct);

    public Task Command<TCommand>(TCommand command, CancellationToken ct = default) => Command(command, null, ct);

    public void Add<TCommand>(Func<TCommand, CancellationToken, Task> handler) =>
        _commands[typeof(TCommand)] = (command, ct) => handler((TCommand)command, ct);

    public void Remove<TCommand>() => _commands.TryRemove(typeof(TCommand), out _);

    public Task Publish<TEvent>(TEvent message, Func<PipeError, Exception> toException, CancellationToken ct) =>
        Run(async token =>
        {
            Delegate[] handlers;
            lock (_subscribers)
            {
                handlers = _subscribers.TryGetValue(typeof(TEvent), out var list) ? list.ToArray() : Array.Empty<Delegate>();
            }

            // Every subscriber runs; the first failure is reported after all have run.
            await Task.WhenAll(handlers.Select(h => h switch
            {
                Func<TEvent, CancellationToken, Task> withToken => withToken(message, token),
                Func<TEvent, Task> plain => plain(message),
                _ => Task.CompletedTask,
            })).ConfigureAwait(false);
            return true;
        }, null, toException, ct);

    public Task Publish<TEvent>(TEvent message, CancellationToken ct = default) => Publish(message, null, ct);

    public void Subscribe<TEvent>(Func<TEvent, CancellationToken, Task> handler) => AddSubscriber(typeof(TEvent), handler);

    public void Subscribe<TEvent>(Func<TEvent, Task> handler) => AddSubscriber(typeof(TEvent), handler);

    public void Unsubscribe<TEvent>(Func<TEvent, CancellationToken, Task> handler) => RemoveSubscriber(typeof(TEvent), handler);

    public void Unsubscribe<TEvent>(Func<TEvent, Task> handler) => RemoveSubscriber(typeof(TEvent), handler);

    public Task<TResult> Query<TQuery, TResult>(TQuery query, Func<PipeError, Exception> toException, CancellationToken ct) =>
        Ask<TResult>(query, typeof(TQuery), null, toException, ct);

    public Task<TResult> Query<TQuery, TResult>(TQuery query, CancellationToken cancellationToken = default) =>
        Ask<TResult>(query, typeof(TQuery), null, null, cancellationToken);

    public Task<TResult> Query<TQuery, TResult>(TQuery query, QueryOptions options, CancellationToken ct) =>
        Ask<TResult>(query, typeof(TQuery), options?.Timeout, null, ct);

    public Task<TResult> Query<TResult>(IQueryRequest<TResult> query, CancellationToken ct = default) =>
        Ask<TResult>(query, query.GetType(), null, null, ct);

    public void Add<TQuery, TResult>(Func<TQuery, CancellationToken, Task<TResult>> handler) =>
        SetQueryHandler(Key<TQuery, TResult>(), async (query, ct) => await handler((TQuery)query, ct).ConfigureAwait(false));

    public void Remove<TQuery, TResult>() => RemoveQueryHandler(Key<TQuery, TResult>());

    public bool TryRegister<TQuery, TResult>(Func<TQuery, Task<TResult>> handler)
    {
        var key = Key<TQuery, TResult>();
        if (!_queries.TryAdd(key, async (query, _) => await handler((TQuery)query).ConfigureAwait(false)))
        {
            return false;
        }

        ReleaseDeferred(key);
        return true;
    }

    public void Unregister<TQuery, TResult>() => RemoveQueryHandler(Key<TQuery, TResult>());

    public bool TryRegisterDeferredContinuationOf<TQuery, TResult>()
    {
        var key = Key<TQuery, TResult>();
        if (_queries.ContainsKey(key))
        {
            return false;
        }

        return _deferred.TryAdd(key, new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously));
    }

    private static (Type Query, Type Result) Key<TQuery, TResult>() => (typeof(TQuery), typeof(TResult));

    private void SetQueryHandler((Type Query, Type Result) key, Func<object, CancellationToken, Task<object>> handler)
    {
        _queries[key] = handler;
        ReleaseDeferred(key);
    }

    private void RemoveQueryHandler((Type Query, Type Result) key)
    {
        _queries.TryRemove(key, out _);
        // A deferred type waits again for its next handler.
        if (_deferred.TryGetValue(key, out var waiting) && waiting.Task.IsCompleted)
        {
            _deferred.TryUpdate(key, new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously), waiting);
        }
    }

    private void ReleaseDeferred((Type Query, Type Result) key)
    {
        if (_deferred.TryGetValue(key, out var waiting))
        {
            waiting.TrySetResult(true);
        }
    }

    private Task<TResult> Ask<TResult>(object query, Type queryType, TimeSpan? timeout, Func<PipeError, Exception> toException, CancellationToken ct) =>
        Run(async token =>
        {
            var key = (queryType, typeof(TResult));
            if (!_queries.TryGetValue(key, out var handler))
            {
                var remote = await AskPeers(peer => peer.ReceiveQuery(queryType.FullName, typeof(TResult).FullName, JsonConvert.SerializeObject(query))).ConfigureAwait(false);
                if (remote != null)
                {
                    return JsonConvert.DeserializeObject<TResult>(remote);
                }

                if (!_deferred.TryGetValue(key, out var waiting))
                {
                    throw new PipeInvalidOperationException($"No handler of the query {queryType.Name} in this process");
                }

                await waiting.Task.WaitAsync(timeout ?? DeferredHandlerWait, token).ConfigureAwait(false);
                if (!_queries.TryGetValue(key, out handler))
                {
                    throw new PipeInvalidOperationException($"The handler of the query {queryType.Name} was removed");
                }
            }

            var answer = await handler(query, token).ConfigureAwait(false);
            return answer is TResult result ? result : default;
        }, timeout, toException, ct);

    /// <summary>
    /// A command from another process's hub: run by the handler here, if one takes it.
    /// </summary>
    async Task<string> IPipeHubReceiver.ReceiveCommand(string commandType, string json)
    {
        var handler = _commands.FirstOrDefault(c => c.Key.FullName == commandType);
        if (handler.Value == null)
        {
            return null;
        }

        await handler.Value(JsonConvert.DeserializeObject(json, handler.Key), CancellationToken.None).ConfigureAwait(false);
        return string.Empty;
    }

    /// <summary>
    /// A query from another process's hub: answered by the handler here, if one takes it.
    /// </summary>
    async Task<string> IPipeHubReceiver.ReceiveQuery(string queryType, string resultType, string json)
    {
        var handler = _queries.FirstOrDefault(q => q.Key.Query.FullName == queryType && q.Key.Result.FullName == resultType);
        if (handler.Value == null)
        {
            return null;
        }

        var answer = await handler.Value(JsonConvert.DeserializeObject(json, handler.Key.Query), CancellationToken.None).ConfigureAwait(false);
        return JsonConvert.SerializeObject(answer);
    }

    /// <summary>
    /// The first answer of the other processes' hubs (this one's own answers null: it has no handler).
    /// </summary>
    private async Task<string> AskPeers(Func<IPipeHubReceiver, Task<string>> call)
    {
        foreach (var peer in _discovery?.GetImplementationsOf<IPipeHubReceiver>() ?? Array.Empty<IPipeHubReceiver>())
        {
            var answer = await call(peer).ConfigureAwait(false);
            if (answer != null)
            {
                return answer;
            }
        }

        return null;
    }

    private void AddSubscriber(Type eventType, Delegate handler)
    {
        lock (_subscribers)
        {
            if (!_subscribers.TryGetValue(eventType, out var list))
            {
                _subscribers[eventType] = list = new List<Delegate>();
            }

            list.Add(handler);
        }
    }

    private void RemoveSubscriber(Type eventType, Delegate handler)
    {
        lock (_subscribers)
        {
            if (_subscribers.TryGetValue(eventType, out var list))
            {
                list.Remove(handler);
            }
        }
    }

    /// <summary>
    /// Runs one call as a pipe call would end: its own failures become the pipe exception kinds.
    /// </summary>
    private static async Task<T> Run<T>(Func<CancellationToken, Task<T>> call, TimeSpan? timeout, Func<PipeError, Exception> toException, CancellationToken ct)
    {
        try
        {
            try
            {
                var task = call(ct);
                return timeout is { } limit
                    ? await task.WaitAsync(limit, ct).ConfigureAwait(false)
                    : await task.ConfigureAwait(false);
            }
            catch (PipeException)
            {
                throw;
            }
            catch (TimeoutException e)
            {
                throw new PipeTimeoutException("No answer came in time", e);
            }
            catch (OperationCanceledException e)
            {
                throw new PipeOperationException("The call was cancelled", isCancelled: true, isPipeBroken: false, e);
            }
            catch (Exception e)
            {
                throw new PipeServerException(e.Message, e.GetType().FullName);
            }
        }
        catch (PipeException e) when (toException != null)
        {
            var availability = e is PipeInvalidOperationException ? PipeAvailability.Unavailable : PipeAvailability.Available;
            throw toException(new PipeError(e, InProcess, availability));
        }
    }
}
