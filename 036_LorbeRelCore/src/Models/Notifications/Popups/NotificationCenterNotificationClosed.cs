/*
 * Uses the short base constructor, so category and display action stay null.
 */
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Common;

namespace LorbeRel.Core.Models.Notifications.Popups;

public sealed class NotificationCenterNotificationClosed : BaseNotificationCenterNotification
{
    public NotificationCenterNotificationClosed(string notificationTitle, NotificationOrigin origin)
        : base(notificationTitle, origin)
    {
    }
}
