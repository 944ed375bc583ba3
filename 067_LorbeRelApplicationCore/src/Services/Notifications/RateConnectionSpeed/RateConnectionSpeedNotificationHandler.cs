/*
 * Handles two server speed rating messages. A rated notification is acknowledged without doing any
 * work. A show event builds a one-time in-app banner and queues it. The banner's title, icon,
 * custom rating content and action button text come from this handler. The custom content is given
 * the domain from the event and the shared messaging bus, which it keeps for its own use.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.InAppNotifications;
using LorbeRel.Application.Core.ViewModels.UserFeedback;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.ServerSpeedRating;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.Core.Services.Notifications.RateConnectionSpeed
{
    public class RateConnectionSpeedNotificationHandler :
        IHandleMessage<ServerSpeedRatingRatedNotification>,
        IHandleMessage<ShowServerSpeedRatingMessagingBusEvent>
    {
        private readonly IInAppNotificationService _inAppNotificationService;
        private readonly IMessagingBus _messagingBus;
        /// <summary>
        /// Relative asset path for the banner icon, passed to WithIcon together with a true flag.
        /// </summary>
        private const string Icon = @"\..\Resources\Assets\Visuals\RateConnectionSpeed.svg";

        public RateConnectionSpeedNotificationHandler(IInAppNotificationService inAppNotificationService,
            IMessagingBus messagingBus)
        {
            _inAppNotificationService = inAppNotificationService;
            _messagingBus = messagingBus;
        }

        public Task Handle(ServerSpeedRatingRatedNotification message)
        {
            // Nothing is done here, and the returned task is already completed.
            return Task.CompletedTask;
        }

        public Task Handle(ShowServerSpeedRatingMessagingBusEvent message)
        {
            // The notification originates from Vpn, is shown as a banner, and its single action
            // uses WithEmptyAction, so the button carries only its text.
            var notification =
                InAppNotificationBuilder.New(NotificationOrigin.Vpn)
                    .OfType(InAppNotificationType.Banner)
                    .WithTitle(Translations.RateConnectionSpeedText)
                    .WithIcon(Icon, true)
                    .WithCustomContent(new RateConnectionSpeedCustomContent(message.Domain, _messagingBus))
                    .WithEmptyAction(Translations.RateConnectionSpeedButtonText);
            // Adds the notification as a one-time notification, then returns synchronously with a
            // completed task.
            _inAppNotificationService.AddOneTimeNotification(notification);
            return Task.CompletedTask;
        }
    }
}
