using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Infrastructure.EventSourcing.Validation;

namespace LorbeRel.Infrastructure.EventSourcing;

/// <summary>
/// Keeps events in the service, so they outlive the app: each event under its type's full name,
/// read back newest last. The service's unprocessed list holds both plain events (flat JSON
/// naming their MessageType) and mediator notifications (type-enveloped JSON).
/// </summary>
public class EventStoreInServiceRepository : IEventStoreRepository
{
    private readonly IEventManagerClient _eventManagerClient;
    private readonly IEventSerializer _eventSerializer;

    public EventStoreInServiceRepository(IEventManagerClient eventManagerClient, IEventSerializer eventSerializer)
    {
        _eventManagerClient = eventManagerClient;
        _eventSerializer = eventSerializer;
    }

    public Task Store(Event theEvent) =>
        _eventManagerClient.SaveEvent(_eventSerializer.Serialize(theEvent), EventTypeKey(theEvent.GetType()));

    public async Task<IEnumerable<T>> GetAll<T>(Guid sessionId) where T : Event =>
        (await ReadEvents<T>().ConfigureAwait(false)).Where(e => e.SessionId == sessionId).ToArray();

    public async Task<T> Get<T>() where T : Event =>
        (await ReadEvents<T>().ConfigureAwait(false)).LastOrDefault();

    public async Task<T> Get<T>(Guid sessionId) where T : Event =>
        (await GetAll<T>(sessionId).ConfigureAwait(false)).LastOrDefault();

    public Task<T> GetConnectionFlow<T>(Guid sessionId) where T : Event => Get<T>(sessionId);

    public Task ClearUnprocessedEvents() => _eventManagerClient.ClearUnprocessedEvents();

    public async Task<IEvent[]> GetUnprocessedNotifications() =>
        (await _eventManagerClient.GetUnprocessedEvents().ConfigureAwait(false) ?? [])
            .Where(_eventSerializer.IsNotificationEvent)
            .Select(_eventSerializer.DeserializeWithEnvelope<IEvent>)
            .Where(notification => notification != null)
            .ToArray();

    public async Task<Event[]> GetUnprocessedEvents() =>
        (await _eventManagerClient.GetUnprocessedEvents().ConfigureAwait(false) ?? [])
            .Where(json => !_eventSerializer.IsNotificationEvent(json))
            .Select(_eventSerializer.DeserializeEvent)
            .Where(e => e != null)
            .ToArray();

    private async Task<T[]> ReadEvents<T>() where T : Event =>
        (await _eventManagerClient.GetEvents(EventTypeKey(typeof(T))).ConfigureAwait(false) ?? [])
            .Select(_eventSerializer.DeserializeEvent)
            .OfType<T>()
            .ToArray();

    private static string EventTypeKey(Type eventType) => eventType.FullName;
}
