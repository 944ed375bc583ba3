/*
 * Implements both the core and the in-process event-facade interfaces on top of MediatR:
 * publishing goes through IMediator, and delegate subscriptions go to the Courier. Delayed
 * publishing, UI-thread publishing, object subscribers and connection-error hooks all throw
 * NotSupportedException. Callers should therefore use only the publish and delegate-subscribe
 * members. Some members are explicit interface implementations because the two interfaces declare
 * methods with the same names.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using MediatR.Courier;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Service.Events
{
    public class ServiceEventFacade : IEventFacade
    {
        private readonly IMediator _mediator;
        private readonly ICourier _courier;

        public ServiceEventFacade(IMediator mediator, ICourier courier)
        {
            _mediator = mediator;
            _courier = courier;
        }

        public Task PublishAfter<T, C>(Func<T, bool> condition, C continuation)
            where T : IBaseEvent
            where C : IBaseEvent
        {
            // Always throws: conditional publishing is not offered by this facade.
            throw new NotSupportedException();
        }
        
        public Task Publish<T>(T @event, CancellationToken token = default(CancellationToken)) where T : IEvent
        {
            // The returned task completes when the mediator has run the handlers for this
            // notification.
            return _mediator.Publish(@event, token);
        }

        public Task PublishOnUIThreadAsync<T>(T message,
            CancellationToken token = default(CancellationToken))
            where T : BrareVan.Communication.InProcess.IBaseEvent
        {
            throw new NotSupportedException();
        }

        public Task PublishAsync<T>(T @event,
            CancellationToken token = default(CancellationToken)) where T : IBaseEvent
        {
            // Behaves the same as Publish; the Async name adds no different scheduling.
            return _mediator.Publish(@event, token);
        }

        public void Subscribe<TNotification>(
            Func<TNotification, CancellationToken, Task> handler)
            where TNotification : class, IBaseEvent
        {
            // Unsubscribe must be given the same delegate instance to remove this handler.
            _courier.SubscribeWeak(handler);
        }

        public void Unsubscribe<TNotification>(
            Func<TNotification, CancellationToken, Task> handler)
            where TNotification : class, IBaseEvent
        {
            _courier.UnSubscribe(handler);
        }

        // The in-process facade's members: events go through the same mediator and courier; the
        // service has no UI-style subscribers or delayed publishing.

        Task BrareVan.Communication.InProcess.IEventFacade.Publish<T>(T @event, CancellationToken token) =>
            _mediator.Publish(@event, token);

        Task BrareVan.Communication.InProcess.IEventFacade.PublishAsync<T>(T @event, CancellationToken token) =>
            _mediator.Publish(@event, token);

        public void PublishAndForget<T>(T @event, CancellationToken token = default(CancellationToken))
            where T : BrareVan.Communication.InProcess.IBaseEvent
        {
            // Starts publishing and discards the task, so the caller returns without waiting for
            // handlers or seeing their exceptions.
            _ = _mediator.Publish(@event, token);
        }

        Task BrareVan.Communication.InProcess.IEventFacade.PublishAfter<T, C>(Func<T, bool> condition, C continuation) =>
            throw new NotSupportedException();

        public void Subscribe<T>(Func<T, CancellationToken, Task> handler, SynchronizationContext synchronizationContext = null)
            where T : BrareVan.Communication.InProcess.IBaseEvent
        {
            // T is constrained only to the in-process IBaseEvent, not to a MediatR notification,
            // so the generic courier method cannot be called directly. CourierCall closes it over
            // typeof(T) by reflection instead.
            CourierCall(nameof(ICourier.SubscribeWeak), typeof(T), handler);
        }

        void BrareVan.Communication.InProcess.IEventFacade.Unsubscribe<T>(Func<T, CancellationToken, Task> handler)
        {
            // Uses the same reflective path as Subscribe, so the delegate passed here must be the
            // one that was subscribed.
            CourierCall(nameof(ICourier.UnSubscribe), typeof(T), handler);
        }

        public void Publish(object message)
        {
            // The object is dispatched by its runtime type, and the task is discarded as in
            // PublishAndForget.
            _ = _mediator.Publish(message);
        }

        /// <summary>
        /// Runs the publish on the thread pool. Task.Run unwraps the inner task, so the returned
        /// task completes when the mediator's publish does.
        /// </summary>
        public Task PublishOnBackgroundThreadAsync(object message) => Task.Run(() => _mediator.Publish(message));

        public void Subscribe(object subscriber) => throw new NotSupportedException();

        public void Unsubscribe(object subscriber) => throw new NotSupportedException();

        public Task PublishOnConnectionError(Func<Task> action) => throw new NotSupportedException();

        /// <summary>
        /// The courier takes MediatR notifications; the in-process events the service publishes are.
        /// </summary>
        private void CourierCall(string method, Type notificationType, Delegate handler) =>
            typeof(ICourier).GetMethod(method).MakeGenericMethod(notificationType).Invoke(_courier, new object[] { handler });
    }
}
