using LorbeRel.Core.Common;

namespace LorbeRel.Core.Models.Notifications.Popups
{
    /// <summary>
    /// Forwards category, title and origin unchanged to the shared notification center base class
    /// and adds no data of its own.
    /// </summary>
    public sealed class NotificationCenterClosedNotification : BaseNotificationCenterNotification
    {
        public NotificationCenterClosedNotification(string category, string notificationTitle, NotificationOrigin origin)
            : base(category, notificationTitle, origin) {}
    }
}
