using BrareVan.Communication.InProcess;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Popups;

/// <summary>
/// Shared base for notification center events, carrying title and origin, which stay fixed after
/// construction.
/// </summary>
public abstract class BaseNotificationCenterNotification : IEvent
{
    protected BaseNotificationCenterNotification(string notificationTitle, NotificationOrigin origin)
    {
        NotificationTitle = notificationTitle;
        Origin = origin;
    }

    public string NotificationTitle { get; }

    public NotificationOrigin Origin { get; }
}
