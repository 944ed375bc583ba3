/*
 * Handles MediatR notifications of type TNotification by persisting each one into the event store
 * through SaveMediatorEvent. It returns the store's task; with the EventStore shown, that task is
 * already complete once the JSON is queued.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Service.Events
{
    public class ServiceToAppNotificationHandler<TNotification>
        : IEventHandler<TNotification>, INotificationHandler<TNotification>
        where TNotification : IEvent
    {
        private readonly IEventStore _eventStore;

        public ServiceToAppNotificationHandler(
            IEventStore eventStore)
        {
            _eventStore = eventStore;
        }

        public Task Handle(TNotification notification, CancellationToken cancellationToken)
        {
            return _eventStore.SaveMediatorEvent(notification);
        }
    }
}
