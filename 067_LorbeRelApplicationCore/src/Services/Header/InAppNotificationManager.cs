/*
 * Keeps the app-wide list of in-app notifications, announces each addition or removal on the
 * messaging bus, and reacts when an interactive notification is clicked. The constructor registers
 * the click handler with the subscription center. When the handler runs, it drops the newest
 * notification and tells UI listeners through the event aggregator, so an open popup can close.
 * For a restart-to-update notification, it then restarts the service under a wait cursor and asks
 * for an app restart.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.MessageQueue;
using LorbeRel.Application.Core.ViewModels.Header;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Application.Core.Services.Application;
using Caliburn.Micro;
using LorbeRel.Core.Messages.Header;

namespace LorbeRel.Application.Core.Services.Header
{
    public class InAppNotificationManager: IMessageEventHandler
    {
        private readonly IMessagingBus _messagingBus;
        private readonly ILifeCycleManager _lifeCycleManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IMessageSubscriptionCenter _messageSubscriptionCenter;
        public List<InAppNotification> Notifications { get; } = new List<InAppNotification>();

        public int NotificationCount => Notifications.Count;

        public InAppNotificationManager(IMessagingBus messagingBus, ILifeCycleManager lifeCycleManager, IEventAggregator eventAggregator, IMessageSubscriptionCenter messageSubscriptionCenter)
        {
            _messagingBus = messagingBus;
            _lifeCycleManager = lifeCycleManager;
            _eventAggregator = eventAggregator;
            _messageSubscriptionCenter = messageSubscriptionCenter;
            SubscribeToMessageCenter();
        }

        public void SubscribeToMessageCenter()
        {
            // The handler is identified only by this type's assembly-qualified name and the method
            // name, so renaming HandleNotificationInteractions changes what is registered here.
            _messageSubscriptionCenter.Subscribe<InAppInteractiveNotificationClickedNotification>(
                new ActionToExecuteObject(GetType().AssemblyQualifiedName, nameof(HandleNotificationInteractions),
                    1));
        }

        public void Add(InAppNotification notification)
        {
            Notifications.Add(notification);
            _messagingBus.RaiseEvent(new InAppNotificationAddedNotification());
        }
        
        public void Remove(InAppNotification notification)
        {
            Notifications.Remove(notification);
            _messagingBus.RaiseEvent(new InAppNotificationRemovedNotification());
        }

        public void RemoveLast()
        {
            // On an empty list LastOrDefault gives null, and List.Remove(null) removes nothing,
            // yet the removed event is still raised.
            var notification = Notifications.LastOrDefault();
            Notifications.Remove(notification);
            _messagingBus.RaiseEvent(new InAppNotificationRemovedNotification());
        }

        private async Task<bool> HandleNotificationInteractions(Event arg)
        {
            if (!(arg is InAppInteractiveNotificationClickedNotification interactiveNotification))
            {
                return false; // not interested in other notification types
            }
            
            // Drops the newest entry, which is the one the popup shows on top of its stack.
            RemoveLast();
            await _eventAggregator.PublishOnUIThreadAsync(new InAppNotificationInteractedMessage());

            if (interactiveNotification?.Notification is RestartToUpdateInAppNotification)
            {
                _messagingBus.RaiseEvent(new RestartAfterUpdateNotificationClickedNotification(false));
                using (new WaitCursor())
                {
                    // The service restart is awaited under the wait cursor; the app restart is
                    // requested only after the cursor is restored.
                    await _lifeCycleManager.RequestServiceRestart();
                }
                _lifeCycleManager.RequestRestart();
            }
            else
            {
                // Other interactive notifications return false even though the newest entry was
                // already removed and the interaction message sent.
                return false;
            }

            return true; // Notification was handled
        }
    }
}
