/*
 * Handles a user's click on a push toast notification. It reads the current user's login state
 * and, if logged out, attempts authentication through the user data synchronizer. When the toast
 * arguments carry the execute-in-app deeplink key and the user is logged in, it loads the stored
 * in-app notification by MessageId and publishes a click message marked as coming from a toast.
 * Otherwise the interaction is only logged.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Application.Services.ToastNotifications.NotificationListeners;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Application.Services.InAppNotifications;

public class ListenNotificationExecuteInApp : ListenNotificationInteractedBase
{
    private readonly IEventFacade _eventFacade;
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly ICurrentUser _currentUser;
    private readonly IUserDataSynchronizer _userDataSynchronizer;
    private readonly ILogger<ListenNotificationExecuteInApp> _log;

    public ListenNotificationExecuteInApp(
        IEventFacade eventFacade,
        IInAppNotificationService inAppNotificationService,
        ICurrentUser currentUser,
        IUserDataSynchronizer userDataSynchronizer,
        ILogger<ListenNotificationExecuteInApp> log)
    {
        _eventFacade = eventFacade;
        _inAppNotificationService = inAppNotificationService;
        _currentUser = currentUser;
        _userDataSynchronizer = userDataSynchronizer;
        _log = log;
    }

    public override async Task OnInteractionAsync(NotificationActionArgs args)
    {
        _log.LogInformation("Push notification interaction received");
        bool userIsLoggedIn = _currentUser.User.IsLoggedIn();
        _log.LogInformation("User logged in: {userIsLoggedIn}", userIsLoggedIn);

        if (!userIsLoggedIn)
        {
            // The authentication result, not a fresh read of the user, decides whether to
            // continue.
            userIsLoggedIn = await CheckUserStatus();
        }

        // Without the deeplink key, or with no logged-in user, nothing is published.
        if (args.Arguments.ContainsKey(Consts.DeeplinkExecuteInApp) && userIsLoggedIn)
        {
            // The arguments must also carry MessageId; lookup is scoped to the current user.
            InAppNotificationData messageData = _inAppNotificationService.GetNotification(args.Arguments["MessageId"]);
            // An empty Guid marks a missing row; the error is reported and no click is published.
            if (messageData.Id == Guid.Empty)
            {
                string errMsg = $"Message with id [{args.Arguments["MessageId"]}] not found in InAppNotifications DB.";
                _log.LogErrorReport(new InAppNotificationNotFoundException(errMsg), errMsg);
                return;
            }

            await _eventFacade.PublishAsync(new InAppInteractiveNotificationClicked(messageData, InAppInteractiveNotificationClickedSource.Toast));
            _log.LogInformation("Push notification interaction raised");
        }
    }

    private async Task<bool> CheckUserStatus()
    {
        _log.LogInformation("Checking user status...");
        // Logs the user state read afresh, but returns the TryAuthenticate result.
        bool result = await _userDataSynchronizer.TryAuthenticate();
        _log.LogInformation("User status updated. Logged in: {isLoggedIn}", _currentUser.User.IsLoggedIn());
        return result;
    }
}
