/*
 * Raises events of any Event subtype; overloads take an explicit session Guid or an
 * EventSessionIdSource, and the connection session Guid defaults to Guid.Empty.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Interfaces.Bus;

public interface IMessagingBus
{
    Task RaiseEvent<T>(T @event) where T : Event;

    Task RaiseEvent<T>(T @event, Guid sessionId, Guid connectionSessionID = default) where T : Event;

    Task RaiseEvent<T>(T @event, EventSessionIdSource eventSessionIdSource, Guid connectionSessionID = default) where T : Event;
}
