/*
 * Opens the matching in-app notification when the user interacts with a push notification. If no
 * user is logged in, it first tries to authenticate. Only a logged-in user with the execute-in-app
 * deeplink argument triggers InAppInteractiveNotificationClicked, which is marked as coming from a
 * toast notification.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.ToastNotifications.NotificationListeners;
using LorbeRel.Application.Core.Services.UserSession;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.ToastNotifications.Notifications;
using LorbeRel.Core.Models.Users;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Services.InAppNotifications
{
    public class ListenNotificationExecuteInApp : ListenNotificationInteractedBase
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        private readonly IEventFacade _eventFacade;
        private readonly IInAppNotificationService _inAppNotificationService;
        private readonly CurrentUser _currentUser;
        private readonly UserDataSynchronizer _userDataSynchronizer;

        public ListenNotificationExecuteInApp(IEventFacade eventFacade,
            IInAppNotificationService inAppNotificationService,
            CurrentUser currentUser,
            UserDataSynchronizer userDataSynchronizer)
        {
            _eventFacade = eventFacade;
            _inAppNotificationService = inAppNotificationService;
            _currentUser = currentUser;
            _userDataSynchronizer = userDataSynchronizer;
        }

        public override async Task OnInteractionAsync(NotificationActionArgs args)
        {
            _log.Info("Push notification interaction received");
            var isLoggedIn = _currentUser.User().IsLoggedIn();
            _log.Info($"User logged in: {isLoggedIn}");
            if (!isLoggedIn)
            {
                // A logged-out user gets one authentication attempt, and its result decides the
                // rest of this call.
                isLoggedIn = await CheckUserStatus();
            }

            // Both conditions are needed. Without the deeplink key, or when authentication fails,
            // the interaction is only logged.
            if (args.Arguments.ContainsKey(Consts.DeeplinkExecuteInApp) && isLoggedIn)
            {
                // The notification is looked up by the MessageId argument, and the publish is
                // awaited before the final log line.
                var messageData = _inAppNotificationService.GetNotification(args.Arguments["MessageId"]);
                await _eventFacade.Publish(new InAppInteractiveNotificationClicked(messageData,
                    InAppInteractiveNotificationClickedSource.ToastNotification));
                _log.Info("Push notification interaction raised.");
            }
        }

        private async Task<bool> CheckUserStatus()
        {
            _log.Info("Checking user status...");
            var isLoggedIn = await _userDataSynchronizer.TryAuthenticate(true);
            // The value returned is TryAuthenticate's result, while this log line reads the
            // current user again.
            _log.Info($"User status updated. Logged in: {_currentUser.User().IsLoggedIn()}");
            return isLoggedIn;
        }
    }
}
