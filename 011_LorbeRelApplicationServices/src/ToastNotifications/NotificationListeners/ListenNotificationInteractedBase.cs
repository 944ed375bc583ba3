/*
 * Base class for notification listeners. Subclasses must implement interaction handling. Closed
 * and shown events do nothing by default and are overridden only where a listener needs them.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Application.Services.ToastNotifications.NotificationListeners;

public abstract class ListenNotificationInteractedBase : IListenNotificationInteracted
{
    public abstract Task OnInteractionAsync(NotificationActionArgs args);

    public virtual void OnNotificationClosed(Notification notification)
    {
    }

    public virtual void OnNotificationShowed(Notification notification)
    {
    }
}
