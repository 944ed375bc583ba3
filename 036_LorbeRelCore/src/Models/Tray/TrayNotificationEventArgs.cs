/*
 * Event arguments that carry one Notification for the tray: the first constructor passes a given
 * notification through, and the second builds a new one from a title and message.
 */
using System;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Core.Models.Tray
{
    public sealed class TrayNotificationEventArgs : EventArgs
    {
        public Notification Notification { get; }

        public TrayNotificationEventArgs(Notification notification)
        {
            Notification = notification;
        }

        public TrayNotificationEventArgs(string title, string message)
        {
            // Only Title and Content are set here, and the message becomes Content.
            Notification = new Notification
            {
                Title = title,
                Content = message
            };
        }
    }
}
