/*
 * Event carrying one in-app notification's data, set through the primary constructor and read-only
 * afterwards.
 */
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Messages.Header;

public sealed class InAppNotificationUpdatedMessage(InAppNotificationData notification) : Event
{
    public InAppNotificationData Notification { get; } = notification;
}
