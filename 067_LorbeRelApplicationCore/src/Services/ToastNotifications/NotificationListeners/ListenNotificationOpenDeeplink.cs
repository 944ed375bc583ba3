/*
 * When an interacted notification carries the open-deeplink argument, this listener publishes a
 * DeepLinkWasCalledMessage on a background thread with that value parsed as a Uri; notifications
 * without the key are ignored.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.DeepLink;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Application.Core.Services.ToastNotifications.NotificationListeners
{
    public class ListenNotificationOpenDeeplink : ListenNotificationInteractedBase
    {
        private readonly IEventFacade _eventFacade;

        public ListenNotificationOpenDeeplink(IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
        }

        public override async Task OnInteractionAsync(NotificationActionArgs args)
        {
            if (args.Arguments.ContainsKey(Consts.DeeplinkOpenDeeplink))
            {
                // new Uri throws for a value that is not an absolute URI, and that exception
                // propagates to the caller.
                await _eventFacade.PublishOnBackgroundThreadAsync(new DeepLinkWasCalledMessage(new Uri(args.Arguments[Consts.DeeplinkOpenDeeplink])));
            }
        }
    }
}
