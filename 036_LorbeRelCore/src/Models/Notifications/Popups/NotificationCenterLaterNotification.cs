/*
 * Adds a read-only action name to the shared notification center data. Category, title and origin
 * go unchanged to the base constructor.
 */
using LorbeRel.Core.Common;

namespace LorbeRel.Core.Models.Notifications.Popups
{
    public sealed class NotificationCenterLaterNotification : BaseNotificationCenterNotification
    {
        public string ActionName { get; }

        public NotificationCenterLaterNotification(string category, string notificationTitle, string actionName, NotificationOrigin origin)
            : base(category, notificationTitle, origin)
        {
            ActionName = actionName;
        }
    }
}
