/*
 * Event recording that a notification was shown. It holds the notification's data and the source
 * that showed it. It also holds an optional age, which stays null when not given, so consumers
 * must handle a missing age.
 */
using System;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Models.Notifications.InAppNotifications;

public sealed class InAppNotificationShown: IEvent
{
    public InAppNotificationData InAppNotificationData { get; }

    public InAppInteractiveNotificationClickedSource Source { get; }

    public TimeSpan? NotificationAge { get; }

    public InAppNotificationShown(
        InAppNotificationData inAppNotificationData,
        InAppInteractiveNotificationClickedSource source,
        TimeSpan? notificationAge = null)
    {
        InAppNotificationData = inAppNotificationData;
        Source = source;
        NotificationAge = notificationAge;
    }
}
