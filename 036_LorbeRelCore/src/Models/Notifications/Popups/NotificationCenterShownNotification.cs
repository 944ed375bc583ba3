using LorbeRel.Core.Common;

namespace LorbeRel.Core.Models.Notifications.Popups
{
    public sealed class NotificationCenterShownNotification : BaseNotificationCenterNotification
    {
        /// <summary>
        /// Forwards category, title, origin and an optional display action, null by default,
        /// straight to the notification center base class.
        /// </summary>
        public NotificationCenterShownNotification(string category, string notificationTitle, NotificationOrigin origin, string displayAction=null)
            : base(category, notificationTitle, origin, displayAction) {}
    }
}
