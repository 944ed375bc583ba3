/*
 * Sends app events to two channels behind one facade: an in-process bus and a Caliburn.Micro
 * aggregator. Most typed publish calls funnel into PublishToBoth, which awaits the bus before it
 * starts the aggregator. The fire-and-forget variants start both channels without waiting. Typed
 * handler subscriptions reach only the bus, while object subscribers reach only the aggregator.
 * Two helpers run an action and turn core or cancellation failures into error messages on the
 * aggregator.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using Caliburn.Micro;
using LorbeRel.Application.Core.Errors;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Resources.Properties;
using Task = System.Threading.Tasks.Task;

namespace LorbeRel.Application
{
    /// <summary>
    /// Wraps the Caliburn.Micro event aggregator; the parameterless constructor gives an instance a
    /// private aggregator that no other instance shares. Typed events go to the in-process bus and
    /// then to the aggregator, so handlers of both kinds receive them.
    /// </summary>
    public class EventFacade : global::LorbeRel.Core.Interfaces.IEventFacade
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly BrareVan.Communication.InProcess.IEventFacade _bus;

        public EventFacade()
            : this(new EventAggregator())
        {
        }

        /// <summary>
        /// Pairs the given aggregator with a fresh bus of its own, so handlers subscribed on other
        /// instances' buses do not receive these events.
        /// </summary>
        public EventFacade(IEventAggregator eventAggregator)
            : this(eventAggregator, new InProcessEventFacade())
        {
        }

        public EventFacade(BrareVan.Communication.InProcess.IEventFacade bus)
            : this(new EventAggregator(), bus)
        {
        }

        public EventFacade(IEventAggregator eventAggregator, BrareVan.Communication.InProcess.IEventFacade bus)
        {
            _eventAggregator = eventAggregator;
            _bus = bus;
        }

        /// <summary>
        /// Returns when both the bus handlers and the aggregator publish have finished; if the bus
        /// publish throws, the aggregator is not reached.
        /// </summary>
        public Task Publish<T>(T @event, CancellationToken token = default) where T : IEvent =>
            PublishToBoth(@event, token);

        Task BrareVan.Communication.InProcess.IEventFacade.Publish<T>(T @event, CancellationToken token) =>
            PublishToBoth(@event, token);

        public Task PublishAsync<T>(T @event, CancellationToken token = default) where T : global::LorbeRel.Core.Interfaces.Messaging.IBaseEvent =>
            PublishToBoth(@event, token);

        Task BrareVan.Communication.InProcess.IEventFacade.PublishAsync<T>(T @event, CancellationToken token) =>
            PublishToBoth(@event, token);

        public async Task PublishOnUIThreadAsync<T>(T message, CancellationToken token = default) where T : BrareVan.Communication.InProcess.IBaseEvent
        {
            // Without a running application there is no UI thread to switch to, so the event is
            // published on the caller's thread, as it also is when the caller is already on the UI
            // thread.
            var dispatcher = System.Windows.Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                await PublishToBoth(message, token);
                return;
            }

            // InvokeAsync yields the task that PublishToBoth returned: the first await waits for
            // the dispatcher to run the lambda, the second for the publish itself.
            await await dispatcher.InvokeAsync(() => PublishToBoth(message, token));
        }

        public void PublishAndForget<T>(T @event, CancellationToken token = default)
            where T : BrareVan.Communication.InProcess.IBaseEvent
        {
            _bus.PublishAndForget(@event, token);
            // The aggregator task is discarded, so this returns before UI handlers have run.
            _ = _eventAggregator.PublishOnUIThreadAsync(@event, token);
        }

        /// <summary>
        /// Only the bus takes part, so aggregator subscribers never see the continuation event from
        /// here.
        /// </summary>
        public Task PublishAfter<T, C>(Func<T, bool> condition, C continuation = default)
            where T : global::LorbeRel.Core.Interfaces.Messaging.IBaseEvent
            where C : global::LorbeRel.Core.Interfaces.Messaging.IBaseEvent =>
            _bus.PublishAfter(condition, continuation);

        Task BrareVan.Communication.InProcess.IEventFacade.PublishAfter<T, C>(Func<T, bool> condition, C continuation) =>
            _bus.PublishAfter(condition, continuation);

        /// <summary>
        /// Handlers subscribed this way hear only bus traffic, so aggregator-only messages never
        /// reach them.
        /// </summary>
        public void Subscribe<T>(Func<T, CancellationToken, Task> handler, SynchronizationContext synchronizationContext = null)
            where T : BrareVan.Communication.InProcess.IBaseEvent =>
            _bus.Subscribe(handler, synchronizationContext);

        public void Subscribe<TNotification>(Func<TNotification, CancellationToken, Task> handler)
            where TNotification : class, global::LorbeRel.Core.Interfaces.Messaging.IBaseEvent =>
            _bus.Subscribe(handler);

        public void Unsubscribe<TNotification>(Func<TNotification, CancellationToken, Task> handler)
            where TNotification : class, global::LorbeRel.Core.Interfaces.Messaging.IBaseEvent =>
            _bus.Unsubscribe(handler);

        void BrareVan.Communication.InProcess.IEventFacade.Unsubscribe<T>(Func<T, CancellationToken, Task> handler) =>
            _bus.Unsubscribe(handler);

        /// <summary>
        /// Object subscribers are registered on the aggregator only and are called on the thread
        /// that publishes.
        /// </summary>
        public void Subscribe(object subscriber)
        {
            _eventAggregator.SubscribeOnPublishedThread(subscriber);
        }

        public void Unsubscribe(object subscriber)
        {
            _eventAggregator.Unsubscribe(subscriber);
        }

        /// <summary>
        /// The bus publish runs on the thread pool and finishes before the aggregator publish
        /// starts; a message that is not a bus event skips the bus.
        /// </summary>
        public async Task PublishOnBackgroundThreadAsync(object message)
        {
            if (message is BrareVan.Communication.InProcess.IBaseEvent @event)
            {
                await Task.Run(() => _bus.PublishAsync(@event));
            }

            await _eventAggregator.PublishOnBackgroundThreadAsync(message);
        }

        private async Task PublishToBoth<T>(T @event, CancellationToken token)
            where T : BrareVan.Communication.InProcess.IBaseEvent
        {
            await _bus.PublishAsync(@event, token);
            await _eventAggregator.PublishOnUIThreadAsync(@event, token);
        }

        /// <summary>
        /// Neither channel is awaited: the bus is fire-and-forget and the aggregator task is
        /// dropped, so this returns before handlers run.
        /// </summary>
        public virtual void Publish(object message)
        {
            if (message is BrareVan.Communication.InProcess.IBaseEvent @event)
            {
                _bus.PublishAndForget(@event);
            }

            _eventAggregator.PublishOnUIThreadAsync(message);
        }

        /// <summary>
        /// Queues Publish at ContextIdle; the await ends once Publish has been called on the UI
        /// thread, not when the handlers finish.
        /// </summary>
        public async Task PublishOnDispatcher(object message)
        {
            await System.Windows.Application.Current.Dispatcher.InvokeAsync(
                () => Publish(message),
                System.Windows.Threading.DispatcherPriority.ContextIdle
            );
        }

        public async Task PublishOnDisconnectError(Func<Task> action)
        {
            await PublishError<ErrorMessage>(
                action: action,
                message: ex => new ErrorMessage(ex));
        }

        public async Task PublishOnConnectionError(Func<Task> action)
        {
            await PublishError<ConnectionErrorMessage>(
                action: action,
                message: FormatConnectionErrorMessage
            );
        }

        /// <summary>
        /// Only core exceptions and cancellations become messages; any other exception propagates
        /// to the caller, and a successful action publishes nothing.
        /// </summary>
        private async Task PublishError<TMessage>(Func<Task> action, Func<Exception, TMessage> message)
        {
            try
            {
                await action();
            }
            catch (Exception e) when (e is LorbeRelCoreException || e is OperationCanceledException)
            {
                await _eventAggregator.PublishOnUIThreadAsync(message(e));
            }
        }

        /// <summary>
        /// For example, a cancelled or timed-out operation becomes the translated
        /// connection-timed-out text. PublishError's filter passes only these two kinds, so the
        /// default branch is not reached from there.
        /// </summary>
        private static ConnectionErrorMessage FormatConnectionErrorMessage(Exception exception)
        {
            switch (exception)
            {
                case LorbeRelCoreException ex:
                    return new ConnectionErrorMessage(ex.Message);

                case OperationCanceledException _:
                    return new ConnectionErrorMessage(Translations.ConnectionTimedOutWithDotText);

                default:
                    throw new NotSupportedException();
            }
        }
    }
}
