/*
 * Base for notification listeners: subclasses must handle interactions, while the closed and shown
 * callbacks do nothing unless overridden, so a listener overrides only the events it needs.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Application.Core.Services.ToastNotifications.NotificationListeners
{
    public abstract class ListenNotificationInteractedBase : IListenNotificationInteracted
    {
        public abstract Task OnInteractionAsync(NotificationActionArgs args);

        public virtual void OnNotificationClosed(Notification notification) { }

        public virtual void OnNotificationShowed(Notification notification) { }
    }
}
