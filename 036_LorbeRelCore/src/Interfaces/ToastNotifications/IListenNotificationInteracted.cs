/*
 * Receives toast notification events: an interaction with its action arguments, awaited
 * asynchronously, and synchronous callbacks when a notification is shown or closed.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Core.Interfaces.ToastNotifications;

public interface IListenNotificationInteracted
{
    Task OnInteractionAsync(NotificationActionArgs args);
    void OnNotificationClosed(Notification notification);
    void OnNotificationShowed(Notification notification);
}
