/*
 * Passes notification events to every injected IListenNotificationInteracted listener, in the
 * order the collection enumerates them. Interactions are awaited one listener at a time, so each
 * starts only after the previous task completes, and an exception stops the remaining listeners.
 * Closed and shown notifications are passed synchronously. An empty collection does nothing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Application.Core.Services.ToastNotifications
{
    public sealed class NotificationInteractedEventsSink
    {
        private readonly IEnumerable<IListenNotificationInteracted> _notificationInteractedListeners;

        public NotificationInteractedEventsSink(
            IEnumerable<IListenNotificationInteracted> notificationInteractedListeners)
        {
            _notificationInteractedListeners = notificationInteractedListeners;
        }

        public async Task NotifyAllInteractionAsync(NotificationActionArgs args)
        {
            foreach (var listener in _notificationInteractedListeners)
            {
                await listener.OnInteractionAsync(args);
            }
        }

        public void NotifyAllNotificationClosed(Notification notification)
        {
            foreach (var listener in _notificationInteractedListeners)
            {
                listener.OnNotificationClosed(notification);
            }
        }

        public void NotifyAllNotificationShowed(Notification notification)
        {
            foreach (var listener in _notificationInteractedListeners)
            {
                listener.OnNotificationShowed(notification);
            }
        }
    }
}
