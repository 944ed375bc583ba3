using System;
using System.Collections.Concurrent;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Infrastructure.EventSourcing;

/// <summary>
/// One session id per source, kept until the source's session is reset.
/// </summary>
public class EventSessionIdProvider : IEventSessionIdProvider
{
    private readonly ConcurrentDictionary<EventSessionIdSource, Guid> _sessionIds = new();

    public void ResetSessionIdSource(EventSessionIdSource eventSessionIdSource) =>
        _sessionIds[eventSessionIdSource] = Guid.NewGuid();

    public Guid GetEventSessionId(EventSessionIdSource eventSessionIdSource) =>
        _sessionIds.GetOrAdd(eventSessionIdSource, _ => Guid.NewGuid());
}
