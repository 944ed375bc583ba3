/*
 * Reports that the details view of an in-app notification was restored. The constructor sets the
 * notification once, and it is read-only afterwards.
 */
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Models.Notifications.InAppNotifications
{
    public class InAppNotificationDetailsRestoredMessagingBusEvent : Event
    {
        public InAppNotificationDetailsRestoredMessagingBusEvent(InAppNotificationData notification)
        {
            Notification = notification;
        }

        public InAppNotificationData Notification { get; }
    }
}
