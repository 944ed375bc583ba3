/*
 * Reports that the details view of an in-app notification was minimized. The constructor sets the
 * notification once, and it is read-only afterwards.
 */
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Models.Notifications.InAppNotifications
{
    public class InAppNotificationDetailsMinimizedMessagingBusEvent : Event
    {
        public InAppNotificationDetailsMinimizedMessagingBusEvent(InAppNotificationData notification)
        {
            Notification = notification;
        }

        public InAppNotificationData Notification { get; }
    }
}
