/*
 * Serves the events IPC contract by passing each call to the injected EventsManager. Saving,
 * clearing and reading unprocessed events run synchronously inside async methods. An exception
 * from the manager is therefore captured in the returned task. Only GetEvents awaits a task that
 * the manager produces.
 */
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.ServiceProxy.Events;

namespace LorbeRel.Service.Events;

public sealed class WinServiceEventsGrpc(EventsManager eventsManager) : IGrpcService<IEventsGrpc>, IEventsGrpc
{
    private readonly EventsManager _eventsManager = eventsManager;

    public async Task SaveEvent(string eventJson, string eventType)
    {
        _eventsManager.SaveEvent(eventJson, eventType);
        // Awaiting an already-completed task only fits the async signature, and the method still
        // finishes synchronously.
        await Task.CompletedTask;
    }

    public async Task SaveUnprocessedEvent(string eventJson)
    {
        _eventsManager.SaveUnprocessedEvent(eventJson);
        await Task.CompletedTask;
    }

    public async Task<string[]> GetEvents(string eventType)
    {
        return await _eventsManager.GetEvents(eventType);
    }

    public async Task<string[]> GetUnprocessedEvents()
    {
        // Task.FromResult wraps the manager's synchronous array so the method keeps its
        // Task<string[]> shape.
        return await Task.FromResult(_eventsManager.GetUnprocessedEvents());
    }

    public async Task ClearUnprocessedEvents()
    {
        _eventsManager.ClearUnprocessedEvents();
        await Task.CompletedTask;
    }
}
