/*
 * Reports a click on an interactive in-app notification. It carries the notification, the source
 * of the click, and optionally the time taken and the requested action. The constructor fixes all
 * four values.
 */
using LorbeRel.Core.Models.InAppNotifications;
using System;

namespace LorbeRel.Core.Models.Notifications.Other
{
    public class InAppInteractiveNotificationClickedMessagingBusEvent : Event
    {
        public InAppInteractiveNotificationClickedMessagingBusEvent(
            InAppNotificationData notification,
            InAppInteractiveNotificationClickedSource notificationSource,
            TimeSpan? timeTaken = null,
            InAppNotificationAction notificationActionRequested = null)
        {
            Notification = notification;
            NotificationSource = notificationSource;
            // Both optional values stay null when callers leave them out, so handlers must allow
            // for missing timing and a missing action.
            TimeTaken = timeTaken;
            NotificationActionRequested = notificationActionRequested;
        }

        public InAppNotificationData Notification { get; }
        public InAppNotificationAction NotificationActionRequested { get; }
        public InAppInteractiveNotificationClickedSource NotificationSource { get; }
        public TimeSpan? TimeTaken { get; }
    }
}
