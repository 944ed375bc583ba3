/*
 * Reports that the details view of an in-app notification was closed. It carries the notification
 * and, optionally, how long the view stayed active.
 */
using LorbeRel.Core.Models.InAppNotifications;
using System;

namespace LorbeRel.Core.Models.Notifications.InAppNotifications
{
    public class InAppNotificationDetailsClosedMessagingBusEvent : Event
    {
        public InAppNotificationDetailsClosedMessagingBusEvent(InAppNotificationData notification, TimeSpan? timeActive = null)
        {
            Notification = notification;
            // Stays null when the caller leaves out the duration argument.
            TimeActive = timeActive;
        }

        public InAppNotificationData Notification { get; }
        public TimeSpan? TimeActive { get; }
    }
}
