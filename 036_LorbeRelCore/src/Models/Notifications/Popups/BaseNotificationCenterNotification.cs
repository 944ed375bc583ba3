/*
 * Base for notification-center events. Every instance has a title and an origin. The longer
 * constructor chains to the short one, then adds category and display action. Both stay null when
 * the short constructor is used.
 */
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Popups;

public abstract class BaseNotificationCenterNotification : IEvent
{
    protected BaseNotificationCenterNotification(string notificationTitle, NotificationOrigin origin)
    {
        NotificationTitle = notificationTitle;
        Origin = origin;
    }

    /// <summary>
    /// For notifications that belong to a notification center category; the display action is
    /// optional.
    /// </summary>
    protected BaseNotificationCenterNotification(string category, string notificationTitle, NotificationOrigin origin, string displayAction = null)
        : this(notificationTitle, origin)
    {
        // Runs after the chained constructor, so title and origin are already set.
        Category = category;
        DisplayAction = displayAction;
    }

    public string Category { get; }

    public string DisplayAction { get; }

    public string NotificationTitle { get; }

    public NotificationOrigin Origin { get; }
}
