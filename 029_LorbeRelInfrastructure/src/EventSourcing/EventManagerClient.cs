using System;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Discovery;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.ServiceProxy.Events;

namespace LorbeRel.Infrastructure.EventSourcing;

/// <summary>
/// The service's event store, reached over the service's IEventsGrpc pipe found by discovery.
/// With no service pipe found, nothing is stored and no events are read.
/// </summary>
public class EventManagerClient : IEventManagerClient
{
    private readonly PipeCaller<IEventsGrpc> _client;

    public EventManagerClient(IPipeDiscovery pipeDiscovery)
    {
        _client = pipeDiscovery.GetCaller<IEventsGrpc>();
    }

    public Task SaveEvent(string eventJson, string eventType) =>
        _client.InvokeFirst(c => c.SaveEvent(eventJson, eventType));

    public Task SaveUnprocessedEvent(string eventJson) =>
        _client.InvokeFirst(c => c.SaveUnprocessedEvent(eventJson));

    public Task ClearUnprocessedEvents() =>
        _client.InvokeFirst(c => c.ClearUnprocessedEvents());

    public Task<string[]> GetEvents(string eventType) =>
        _client.InvokeFirstOrDefault(c => c.GetEvents(eventType), Array.Empty<string>());

    public Task<string[]> GetUnprocessedEvents() =>
        _client.InvokeFirstOrDefault(c => c.GetUnprocessedEvents(), Array.Empty<string>());
}
