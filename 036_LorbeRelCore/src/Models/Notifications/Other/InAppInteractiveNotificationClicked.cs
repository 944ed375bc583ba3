/*
 * Event for a click on an interactive notification. It holds the notification data and click
 * source, plus an optional time taken and requested action that stay null when omitted. The alias
 * pins IBaseEvent to the LorbeRel interface. The class is unsealed: the notification-center button
 * event extends it with an analytics key.
 */
using System;
using BrareVan.Communication.InProcess;
using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Models.Notifications.Other;

public class InAppInteractiveNotificationClicked : IBaseEvent
{
    public InAppInteractiveNotificationClicked(
        InAppNotificationData notification,
        InAppInteractiveNotificationClickedSource notificationSource,
        TimeSpan? timeTaken = null,
        InAppNotificationAction notificationActionRequested = null)
    {
        Notification = notification;
        NotificationSource = notificationSource;
        TimeTaken = timeTaken;
        NotificationActionRequested = notificationActionRequested;
    }

    public InAppNotificationData Notification { get; }
    public InAppNotificationAction NotificationActionRequested { get; }
    public InAppInteractiveNotificationClickedSource NotificationSource { get; }
    public TimeSpan? TimeTaken { get; }
}
