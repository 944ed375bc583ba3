/*
 * Fans notification events out to every IListenNotificationInteracted listener, in the order the
 * injected sequence yields them. Interactions are awaited one listener at a time, so a slow
 * listener delays the next one. An exception from any listener stops the loop for all listeners
 * after it. Closed and shown events are plain synchronous calls made in the same order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Application.Services.ToastNotifications;

public sealed class NotificationInteractedEventsSink
{
    /// <summary>
    /// The sequence is enumerated afresh on each notify call and is never cached into a list.
    /// </summary>
    private readonly IEnumerable<IListenNotificationInteracted> _notificationInteractedListeners;

    public NotificationInteractedEventsSink(IEnumerable<IListenNotificationInteracted> notificationInteractedListeners)
    {
        _notificationInteractedListeners = notificationInteractedListeners;
    }

    public async Task NotifyAllInteractionAsync(NotificationActionArgs args)
    {
        foreach (IListenNotificationInteracted notificationInteractedListener in _notificationInteractedListeners)
        {
            // Awaiting inside the loop keeps listeners strictly sequential rather than concurrent.
            await notificationInteractedListener.OnInteractionAsync(args);
        }
    }

    public void NotifyAllNotificationClosed(Notification notification)
    {
        foreach (IListenNotificationInteracted notificationInteractedListener in _notificationInteractedListeners)
        {
            notificationInteractedListener.OnNotificationClosed(notification);
        }
    }

    public void NotifyAllNotificationShowed(Notification notification)
    {
        foreach (IListenNotificationInteracted notificationInteractedListener in _notificationInteractedListeners)
        {
            notificationInteractedListener.OnNotificationShowed(notification);
        }
    }
}
