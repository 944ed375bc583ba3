/*
 * Reports that an interactive in-app notification was dismissed. The constructor sets the
 * notification once, and it stays read-only.
 */
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Models.Notifications.Other
{
    public class InAppInteractiveNotificationDismissMessagingBusEvent : Event
    {
        public InAppInteractiveNotificationDismissMessagingBusEvent(InAppNotificationData notification)
        {
            Notification = notification;
        }

        public InAppNotificationData Notification { get; }
    }
}
