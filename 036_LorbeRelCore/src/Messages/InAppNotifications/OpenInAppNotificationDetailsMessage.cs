/*
 * Event carrying an in-app notification and the source the click came from. Both values are fixed
 * at construction, and the class is not sealed, so it can be subclassed.
 */
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Messages.InAppNotifications;

public class OpenInAppNotificationDetailsMessage(InAppNotificationData notification, InAppInteractiveNotificationClickedSource sourceType) : Event
{
    public InAppNotificationData Notification { get; } = notification;
    public InAppInteractiveNotificationClickedSource SourceType { get; } = sourceType;
}
