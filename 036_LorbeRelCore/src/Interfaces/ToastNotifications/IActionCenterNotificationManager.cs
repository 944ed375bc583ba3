/*
 * Shows toast notifications, removes them by message id and group, lists the active ids for a
 * group, and exposes an event that carries a notification that failed to show.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Core.Interfaces.ToastNotifications;

public interface IActionCenterNotificationManager
{
    event EventHandler<Notification>? FailedToShowNotification;

    [Obsolete("Use Task ShowNotificationAsync instead")]
    void ShowNotification(Notification notification, int dispatcherPriority);

    /// <summary>
    /// The default priority is the Normal value of the app's DispatcherPriority enum, cast to int.
    /// </summary>
    Task ShowNotificationAsync(Notification notification, int priority = (int)LorbeRel.Core.Common.DispatcherPriority.Normal);

    void RemoveNotification(string messageId, string group);

    Task<string[]> GetActiveNotificationIds(string groupId);
}
