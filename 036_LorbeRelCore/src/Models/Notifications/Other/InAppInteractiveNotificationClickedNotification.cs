/*
 * Event subclass holding one notification object typed as object and set by the constructor; null
 * isn't rejected.
 */
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Models.Notifications.Other
{
    public class InAppInteractiveNotificationClickedNotification : Event
    {
        public object Notification { get; }

        public InAppInteractiveNotificationClickedNotification(object notification)
        {
            Notification = notification;
        }
    }
}
