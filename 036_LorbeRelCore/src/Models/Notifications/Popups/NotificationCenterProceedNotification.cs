/*
 * Adds a read-only action name to the shared notification center data. Category, title and origin
 * are forwarded unchanged to the base constructor first.
 */
using LorbeRel.Core.Common;

namespace LorbeRel.Core.Models.Notifications.Popups
{
    public sealed class NotificationCenterProceedNotification : BaseNotificationCenterNotification
    {
        public string ActionName { get; }

        public NotificationCenterProceedNotification(string category, string notificationTitle, string actionName,
            NotificationOrigin origin)
            : base(category, notificationTitle, origin)
        {
            ActionName = actionName;
        }
    }
}
