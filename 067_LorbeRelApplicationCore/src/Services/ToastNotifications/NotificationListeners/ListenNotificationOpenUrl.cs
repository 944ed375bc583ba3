/*
 * When an interacted notification carries the open-URL argument, this listener asks for a browser
 * by publishing a ShowBrowserMessage with the raw string value on the UI thread.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Application.Core.Services.ToastNotifications.NotificationListeners
{
    public class ListenNotificationOpenUrl : ListenNotificationInteractedBase
    {
        private readonly IEventFacade _eventFacade;

        public ListenNotificationOpenUrl(IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
        }

        public override async Task OnInteractionAsync(NotificationActionArgs args)
        {
            if (args.Arguments.ContainsKey(Consts.DeeplinkActionOpenUrl))
            {
                // The value is passed on as a string without being parsed here, unlike the
                // deeplink listener.
                await _eventFacade.PublishOnUIThreadAsync(
                    new ShowBrowserMessage(args.Arguments[Consts.DeeplinkActionOpenUrl]));
            }
        }
    }
}
