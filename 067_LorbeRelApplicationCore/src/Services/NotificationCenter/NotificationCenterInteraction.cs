/*
 * Sends acknowledgements to the notification center client for toast notifications in the group
 * named by LorbeRelNotificationCenter. An interaction acks with the MessageId taken from the
 * action's arguments, and a close acks with the Dismiss track type. Notifications from other
 * groups are ignored by both methods.
 */
using LorbeRel.Application.Core.Services.ToastNotifications.NotificationListeners;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter;
using LorbeRel.Core.Models.ToastNotifications.Notifications;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.NotificationCenter
{
    public class NotificationCenterInteraction : ListenNotificationInteractedBase
    {
        private readonly INotificationCenterClient _ncClient;
        private const string LorbeRelNotificationCenter = "LorbeRelNotificationCenter";

        public NotificationCenterInteraction(INotificationCenterClient ncClient)
        {
            _ncClient = ncClient;
        }

        public override async Task OnInteractionAsync(NotificationActionArgs args)
        {
            if (args.Group == LorbeRelNotificationCenter)
            {
                // Acked without a track type argument, unlike the close path below.
                _ncClient.SendUserAck(args.Arguments["MessageId"]);
            }

            await Task.CompletedTask;
        }

        public override void OnNotificationClosed(Notification notification)
        {
            if (notification.Group == LorbeRelNotificationCenter)
            {
                // Closing uses the notification's own MessageId rather than an argument lookup.
                _ncClient.SendUserAck(notification.MessageId, AckTrackTypes.Dismiss);
            }
        }
    }
}
