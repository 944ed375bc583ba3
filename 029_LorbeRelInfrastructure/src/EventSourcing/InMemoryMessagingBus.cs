using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Infrastructure.EventSourcing;

/// <summary>
/// Raises events in process through the message center, which stores them and runs their handlers.
/// </summary>
public class InMemoryMessagingBus : IMessagingBus
{
    private readonly IMessageCenter _messageCenter;
    private readonly IEventSessionIdProvider _eventSessionIdProvider;

    public InMemoryMessagingBus(IMessageCenter messageCenter, IEventSessionIdProvider eventSessionIdProvider)
    {
        _messageCenter = messageCenter;
        _eventSessionIdProvider = eventSessionIdProvider;
    }

    public Task RaiseEvent<T>(T @event) where T : Event =>
        _messageCenter.PublishToMessageCenter(@event);

    public Task RaiseEvent<T>(T @event, Guid sessionId, Guid connectionSessionID = default) where T : Event =>
        _messageCenter.PublishToMessageCenter(@event, sessionId, connectionSessionID);

    public Task RaiseEvent<T>(T @event, EventSessionIdSource eventSessionIdSource, Guid connectionSessionID = default) where T : Event =>
        _messageCenter.PublishToMessageCenter(@event, _eventSessionIdProvider.GetEventSessionId(eventSessionIdSource), connectionSessionID);
}
