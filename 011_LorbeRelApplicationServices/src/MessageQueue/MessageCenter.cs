/*
 * Stores each published event, queues it for background processing along with a retry pass, and
 * after startup republishes whatever the event store holds as unprocessed. The one-argument
 * overload first gets fresh ids from the session manager client and then delegates to the full
 * overload. Before OnBeforeStartup runs, events are still stored and queued, but the stored
 * backlog is left alone; the first publish after startup drains it.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Core.Common;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Session;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Notifications.Meshnet.ConnectToDevice;
using LorbeRel.Core.Models.Session;
using Microsoft.Extensions.Logging;
using UiConnectionClickNotification = LorbeRel.Core.Models.Notifications.Connection.UiConnectionClickNotification;

namespace LorbeRel.Application.Services.MessageQueue
{
	/// <summary>
	/// Service that save the latest notifications in the store and publish them in Messaging Bus.
	/// </summary>
	public class MessageCenter(
		IEventStoreRepository eventStore,
		ISessionManagerClient sessionServiceManagerClient,
		IMessageProcessor processor,
		IMessageRetryProcessor retryProcessor,
		IEventFacade eventFacade,
		ILogger<MessageCenter> logger) : IMessageCenter, IBeforeStartup
	{
		/// <summary>
		/// Set only by OnBeforeStartup; until then PublishUnprocessedEvents leaves the backlog
		/// untouched.
		/// </summary>
		private bool _initialized;

		/// <summary>
		/// Dispatch a notification to the Messaging bus, and store it in the cache to be published later at the startup.
		/// </summary>
		public async Task PublishToMessageCenter<TEventBase>(TEventBase eventItem)
			where TEventBase : Event
		{
			bool resetConnectionFlow = eventItem is ConnectionFlowInitiated;
			// Both flags come from the event's runtime type, and ResetValues takes the exception
			// flag first, so keep that argument order.
			bool resetConnectionFlowOnException = eventItem is UiConnectionClickNotification or MeshnetConnectionToDeviceAttemptNotification;

			SessionValues ids = await sessionServiceManagerClient.ResetValues(resetConnectionFlowOnException, resetConnectionFlow)
				.ConfigureAwait(false);

			// ConnectionId becomes the event's SessionId and ConnectionFlowId becomes its
			// ConnectionSessionId in the overload below.
			Guid newConnectionId = ids.ConnectionId;
			Guid newConnectionFlowId = ids.ConnectionFlowId;

			await PublishToMessageCenter(eventItem, newConnectionId, newConnectionFlowId);
		}

		public async Task PublishToMessageCenter<TEventBase>(
			TEventBase eventItem,
			Guid sessionId,
			Guid connectionSessionId = default)
			where TEventBase : Event
		{
			eventItem.SessionId = sessionId;
			eventItem.ConnectionSessionId = connectionSessionId;

			// If storing fails, the publish stops before anything is queued; processing then runs
			// unawaited, and SafeIgnore sends its failures to the logger.
			await eventStore.Store(eventItem).ConfigureAwait(false);
			_ = Process(eventItem).SafeIgnore(logger);

			await PublishUnprocessedEvents();
		}

		private async Task Process<TEventBase>(TEventBase eventItem) where TEventBase : Event
		{
			await Task.WhenAll(
				processor.Enqueue(eventItem),
				retryProcessor.Process());
		}

		private async Task PublishUnprocessedEvents()
		{
			if (!_initialized)
			{
				return;
			}

			// Both lists are read before the clear, so nothing fetched is lost; stored events then
			// go back through the processor and notifications go out through the facade.
			Event[] events = await eventStore.GetUnprocessedEvents().ConfigureAwait(false);
			IEvent[] notifications = await eventStore.GetUnprocessedNotifications().ConfigureAwait(false);
			await eventStore.ClearUnprocessedEvents().ConfigureAwait(false);

			await PublishMessagingBusEvents(events).ConfigureAwait(false);

			await PublishMediatorNotifications(notifications).ConfigureAwait(false);
		}

		private async Task PublishMessagingBusEvents(IEnumerable<Event> events)
		{
			foreach (Event eventItem in events)
			{
				await eventStore.Store(eventItem);
				_ = processor.Enqueue(eventItem).SafeIgnore(logger);
			}
		}

		private async Task PublishMediatorNotifications(IEnumerable<IEvent> notifications)
		{
			// Notifications are published concurrently; one failure faults the combined task only
			// after all have finished.
			await Task.WhenAll(notifications.Select(n
				=> eventFacade.PublishAsync(n)));
		}

		public Task OnBeforeStartup()
		{
			_initialized = true;
			return Task.CompletedTask;
		}
	}
}
