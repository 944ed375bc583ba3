/*
 * Turns user actions on toasts from the notification center group into acknowledgements sent back
 * through the notification center client. A click becomes a Clicked ack and closing becomes a
 * Dismissed ack, each keyed by the message id. Toasts from any other group are ignored.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Services.ToastNotifications.NotificationListeners;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter;

namespace LorbeRel.Application.Services.NotificationCenter;

public class NotificationCenterInteraction : ListenNotificationInteractedBase
{
    private readonly INotificationCenterClient _ncClient;

    public NotificationCenterInteraction(INotificationCenterClient ncClient)
    {
        _ncClient = ncClient;
    }

    public override async Task OnInteractionAsync(LorbeRel.Core.Models.ToastNotifications.Notifications.NotificationActionArgs args)
    {
        if (args.Group == Consts.LorbeRelNotificationCenter)
        {
            _ncClient.SendUserAck(
                args.Arguments["MessageId"],
                AckTrackTypes.Clicked);
        }
        // Nothing here is awaited; the completed task only satisfies the async override.
        await Task.CompletedTask;
    }

    public override void OnNotificationClosed(LorbeRel.Core.Models.ToastNotifications.Notifications.Notification notification)
    {
        if (notification.Group == Consts.LorbeRelNotificationCenter)
        {
            _ncClient.SendUserAck(
                notification.MessageId,
                AckTrackTypes.Dismissed);
        }
    }
}
