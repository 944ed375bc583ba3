/*
 * Serves as the entry point for raising service events. Each overload forwards to the message
 * center and differs only in where the session id comes from. The message center can choose it,
 * the caller can pass it in, or it can be looked up from an EventSessionIdSource. The message
 * center's task is returned directly, so callers await the actual publishing.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Service.Events
{
    internal class MessagingBus : IMessagingBus
    {
        private readonly IMessageCenter _messageCenter;
        private readonly IEventSessionIdProvider _eventSessionIdProvider;

        public MessagingBus(IMessageCenter messageCenter, IEventSessionIdProvider eventSessionIdProvider)
        {
            _messageCenter = messageCenter;
            _eventSessionIdProvider = eventSessionIdProvider;
        }

        public Task RaiseEvent<T>(T @event)
            where T : Core.Models.Notifications.Event
        {
            // With no ids given, the message center decides, and it creates new ids when the event
            // is a session starter.
            return _messageCenter.PublishToMessageCenter(@event);
        }

        public Task RaiseEvent<T>(T @event, Guid sessionId, Guid connectionSessionID = default)
            where T : Core.Models.Notifications.Event
        {
            return _messageCenter.PublishToMessageCenter(@event, sessionId, connectionSessionID);
        }

        public Task RaiseEvent<T>(T @event, EventSessionIdSource eventSessionIdSource, Guid connectionSessionID = default)
            where T : Core.Models.Notifications.Event
        {
            // Resolves the session id from the provider at call time. The connection id is still
            // whatever the caller passed, which is Guid.Empty by default.
            return _messageCenter.PublishToMessageCenter(@event, _eventSessionIdProvider.GetEventSessionId(eventSessionIdSource), connectionSessionID);
        }
    }
}
