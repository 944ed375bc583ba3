/*
 * Publishes a DeepLinkCalled event on the in-process event facade when the notification arguments
 * hold a deeplink under the Consts.DeeplinkOpenDeeplink key. Arguments without that key do
 * nothing.
 */
using System;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Core.Common;
using LorbeRel.Core.Messages.DeepLink;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Application.Services.ToastNotifications.NotificationListeners;

public class ListenNotificationOpenDeeplink : ListenNotificationInteractedBase
{
    private readonly IEventFacade _eventFacade;

    public ListenNotificationOpenDeeplink(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    public override async Task OnInteractionAsync(NotificationActionArgs args)
    {
        if (args.Arguments.TryGetValue(Consts.DeeplinkOpenDeeplink, out var deeplink))
        {
            // The Uri constructor throws for text that is not a valid absolute URI. That exception
            // reaches the sink and stops any later listeners.
            await _eventFacade.PublishAsync(new DeepLinkCalled(new Uri(deeplink))).ConfigureAwait(false);
        }
    }
}
