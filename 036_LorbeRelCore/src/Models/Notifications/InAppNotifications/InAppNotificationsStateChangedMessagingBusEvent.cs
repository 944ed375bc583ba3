/*
 * Event carrying a sequence of notifications stored by reference; if it is a deferred query, each
 * enumeration reruns it.
 */
using System.Collections.Generic;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Models.Notifications.InAppNotifications;

public class InAppNotificationsStateChangedMessagingBusEvent(IEnumerable<InAppNotificationData> notifications) : Event
{
    public IEnumerable<InAppNotificationData> Notifications { get; } = notifications;
}
