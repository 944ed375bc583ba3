/*
 * Same shape as the delivered event: category, title and origin go unchanged to the base class,
 * here for a display failure.
 */
using LorbeRel.Core.Common;

namespace LorbeRel.Core.Models.Notifications.Popups
{
    public sealed class NotificationCenterNotificationDisplayFailed : BaseNotificationCenterNotification
    {
        public NotificationCenterNotificationDisplayFailed(string category, string notificationTitle,
            NotificationOrigin origin) : base(category, notificationTitle, origin)
        { }
    }
}
