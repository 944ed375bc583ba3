/*
 * Tags each published event with a session id, stores it, hands it to the message processor while
 * the retry processor runs, and then republishes whatever the event store reports as unprocessed.
 * The one-argument publish picks the session: three flow-starting event types get a freshly
 * generated id, and every other event reuses the current session. Both paths end in the
 * two-argument publish. Unprocessed events are stored again and enqueued on the processor, while
 * unprocessed notifications go out through the event facade.
 */
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Interfaces.Session;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Meshnet.ConnectToDevice;
using LorbeRel.Core.Models.Notifications.Onboarding;
using IEventStoreRepository = LorbeRel.Core.Models.Notifications.IEventStoreRepository;

namespace LorbeRel.Application.Core.Services.MessageQueue;

public class MessageCenter : IMessageCenter
{
    private readonly IMessageProcessor _processor;
    private readonly IMessageRetryProcessor _retryProcessor;
    private readonly IEventStoreRepository _eventStore;
    private readonly ISessionManagerClient _sessionServiceManagerClient;
    private readonly IEventFacade _eventFacade;

    public MessageCenter(
        IEventStoreRepository eventStore,
        ISessionManagerClient sessionServiceManagerClient,
        IMessageProcessor processor,
        IMessageRetryProcessor retryProcessor,
        IEventFacade eventFacade)
    {
        _processor = processor;
        _retryProcessor = retryProcessor;
        _eventStore = eventStore;
        _sessionServiceManagerClient = sessionServiceManagerClient;
        _eventFacade = eventFacade;
    }

    /// <summary>
    /// The checks use "is", so subclasses of the three listed notifications also start a new
    /// session.
    /// </summary>
    public async Task PublishToMessageCenter<TEventBase>(TEventBase eventItem) where TEventBase : Event
    {
        Guid sessionId;

        if (eventItem is UiConnectionClickNotification || eventItem is SignUpIntentNotification || eventItem is MeshnetConnectionToDeviceAttemptNotification)
        {
            // Is creating new session
            sessionId = await _sessionServiceManagerClient.GenerateGuid();
        }
        else
        {
            // Get current Session
            sessionId = await _sessionServiceManagerClient.GetSession();
        }

        await PublishToMessageCenter(eventItem, sessionId);
    }

    public async Task PublishToMessageCenter<TEventBase>(TEventBase eventItem, Guid sessionId) where TEventBase : Event
    {
        // The session id is set before storing, so the store receives the event with its session
        // already assigned.
        eventItem.SessionId = sessionId;

        await _eventStore.Store(eventItem);

        Process(eventItem);

        await PublishUnprocessedEvents();
    }

    private async Task Process<TEventBase>(TEventBase eventItem) where TEventBase : Event
    {
        // Runs this event's handlers and one pass of the retry processor concurrently, finishing
        // when both tasks have completed.
        await Task.WhenAll(_processor.Enqueue(eventItem), _retryProcessor.Process());
    }

    private async Task PublishUnprocessedEvents()
    {
        // Both unprocessed lists are read before the clear call, so the items to republish stay in
        // memory while the store's record of them is emptied.
        var events = await _eventStore.GetUnprocessedEvents();
        var notifications = await _eventStore.GetUnprocessedNotifications();

        await _eventStore.ClearUnprocessedEvents();

        await PublishMessagingBusEvents(events);
        await PublishMediatorNotifications(notifications);
    }

    private async Task PublishMessagingBusEvents(IEnumerable<Event> events)
    {
        foreach (var eventItem in events)
        {
            await _eventStore.Store(eventItem);

            _processor.Enqueue(eventItem);
        }
    }

    private async Task PublishMediatorNotifications(IEnumerable<IEvent> notifications)
    {
        // Publishes all notifications concurrently; an empty sequence completes at once.
        await Task.WhenAll(notifications.Select(async n => await _eventFacade.Publish(n)));
    }
}
