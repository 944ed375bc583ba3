/*
 * Asks for a toast notification to be shown, with an integer DispatcherPriority alongside it.
 */
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Core.Messages.Notifications
{
    public struct ShowNotificationMessage
    {
        public Notification Notification { get; set; }

        public int DispatcherPriority { get; set; }
    }
}
