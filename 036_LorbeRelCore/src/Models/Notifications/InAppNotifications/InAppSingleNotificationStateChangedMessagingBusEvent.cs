/*
 * Event carrying one in-app notification's data, taken from the primary constructor into a
 * read-only property.
 */
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Models.Notifications.InAppNotifications;

public class InAppSingleNotificationStateChangedMessagingBusEvent(InAppNotificationData notification) : Event
{
    public InAppNotificationData Notification { get; } = notification;
}
