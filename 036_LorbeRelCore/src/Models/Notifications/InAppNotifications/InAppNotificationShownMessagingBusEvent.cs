/*
 * Event recording that an in-app notification was shown, with its data, the source, and an
 * optional age. All three are fixed at construction and are read-only afterwards.
 */
using System;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Models.Notifications.InAppNotifications;

public class InAppNotificationShownMessagingBusEvent : Event
{
    public InAppNotificationData InAppNotificationData { get; }
    public InAppInteractiveNotificationClickedSource Source { get; }
    public TimeSpan? NotificationAge { get; }

    /// <summary>
    /// notificationAge defaults to null, so handlers must tell a missing age apart from
    /// TimeSpan.Zero.
    /// </summary>
    public InAppNotificationShownMessagingBusEvent(
        InAppNotificationData inAppNotificationData,
        InAppInteractiveNotificationClickedSource source,
        TimeSpan? notificationAge = null)
    {
        InAppNotificationData = inAppNotificationData;
        Source = source;
        NotificationAge = notificationAge;
    }
}
