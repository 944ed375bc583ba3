/*
 * Requests that the details of one in-app notification be shown, carrying the full
 * InAppNotificationData rather than only an identifier.
 */
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Messages.InAppNotifications
{
    public struct ShowInAppNotificationDetailsMessage
    {
        public ShowInAppNotificationDetailsMessage(InAppNotificationData notification)
        {
            Notification = notification;
        }

        public InAppNotificationData Notification { get; }
    }
}
