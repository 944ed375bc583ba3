/*
 * Stamps each published event with a session id and a connection-session id, then passes it to the
 * event store. The one-argument overload gets both ids from the session manager. It asks for new
 * ids when the event starts a session and asks for the current ones otherwise. It then delegates
 * to the overload that takes explicit ids.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Service.Contracts.Session;

namespace LorbeRel.Service.Events
{
    internal class MessageCenter : IMessageCenter
    {
        private readonly ISessionManager _sessionManager;
        private readonly IEventStore _eventStore;

        public MessageCenter(
            ISessionManager sessionManager,
            IEventStore eventStore)
        {
            _sessionManager = sessionManager;
            _eventStore = eventStore;
        }

        public async Task PublishToMessageCenter<TEventBase>(TEventBase eventItem)
            where TEventBase : Event
        {
            // isConnection selects which of the two ids the session manager creates or returns. A
            // session starter gets fresh ids for both.
            var sessionId = eventItem.IsSessionStarter ? _sessionManager.CreateNewGuid(isConnection: false) : _sessionManager.GetGuid(isConnection: false);
            var connectionSessionId = eventItem.IsSessionStarter ? _sessionManager.CreateNewGuid(isConnection: true) : _sessionManager.GetGuid(isConnection: true);

            await PublishToMessageCenter(eventItem, sessionId, connectionSessionId);
        }

        public async Task PublishToMessageCenter<TEventBase>(TEventBase eventItem, Guid sessionId, Guid connectionSessionId = default)
            where TEventBase : Event
        {
            // Overwrites any ids already on the event. When no connection id is passed,
            // connectionSessionId is Guid.Empty.
            eventItem.SessionId = sessionId;
            eventItem.ConnectionSessionId = connectionSessionId;
            // When the store is null, the event is stamped but not saved.
            _eventStore?.Save(eventItem);

            await Task.CompletedTask;
        }
    }
}
