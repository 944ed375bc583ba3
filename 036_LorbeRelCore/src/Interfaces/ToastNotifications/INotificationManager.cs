/*
 * Contract for showing a notification at an integer dispatcher priority with an optional event
 * type, and for listing the string ids of the active notifications in a group.
 */
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.ToastNotifications.Notifications;
using System.Collections.Generic;

namespace LorbeRel.Core.Interfaces.ToastNotifications;

public interface INotificationManager
{
    void ShowNotification(
        Notification notification,
        int dispatcherPriority,
        InAppNotificationEventType? notificationType = InAppNotificationEventType.Unknown);

    IEnumerable<string> GetActiveNotificationIds(string groupId);
}
