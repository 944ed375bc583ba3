/*
 * Sealed notification-center event that forwards category, title and NotificationOrigin to its
 * base class and adds no state of its own.
 */
using LorbeRel.Core.Common;

namespace LorbeRel.Core.Models.Notifications.Popups
{
    public sealed class NotificationCenterNotificationDelivered : BaseNotificationCenterNotification
    {
        public NotificationCenterNotificationDelivered(string category, string notificationTitle,
            NotificationOrigin origin) : base(category, notificationTitle, origin)
        { }
    }
}
