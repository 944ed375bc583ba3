/*
 * Handles notification-center payloads of the logout-user type. When the remote NcLogoutEnabled
 * setting is on, it raises a logout-received event and a token-validation event tagged with the
 * notification-center source. It then awaits an authentication attempt through the user data
 * synchronizer, logs the outcome and marks the payload's history item as cleared. When the setting
 * is off, nothing is raised, logged or cleared.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Logging;
using LorbeRel.Application.Core.Services.UserSession;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Services.NotificationCenter;

public class UserLogoutNotificationProcessor : INotificationProcessor
{
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();
    private readonly UserDataSynchronizer _userDataSynchronizer;
    private readonly IMessagingBus _messagingBus;
    private readonly IRemoteConfigSettingsManager _settingsManager;
    private readonly INotificationCenterHistory _notificationCenterHistory;

    public UserLogoutNotificationProcessor(UserDataSynchronizer userDataSynchronizer, IMessagingBus messagingBus, IRemoteConfigSettingsManager settingsManager, INotificationCenterHistory notificationCenterHistory)
    {
        _userDataSynchronizer = userDataSynchronizer;
        _messagingBus = messagingBus;
        _settingsManager = settingsManager;
        _notificationCenterHistory = notificationCenterHistory;
    }

    public async Task Process(NotificationCenterPayload notificationCenterPayload)
    {
        var authControllerEnabled = await _settingsManager.NcLogoutEnabled();

        if (!authControllerEnabled)
        {
            return;
        }

        _messagingBus.RaiseEvent(new LogoutFromNotificationCenterReceivedMessagingBusEvent());
        _messagingBus.RaiseEvent(new ValidateUserAuthenticationTokenMessagingBusEvent(ValidateUserAuthenticationTokenSource.NotificationCenter));

        _log.Info("Received user logout message");
        // The result only feeds the log line, so a failed attempt still leads to the history item
        // being cleared below.
        var successfullyAuthenticated = await _userDataSynchronizer.TryAuthenticate(true);
        _log.Info($"User authenticated: {successfullyAuthenticated}");
        // Clearing runs last, after authentication has completed; a payload with no message id
        // passes null here.
        _notificationCenterHistory.MarkHistoryItemAsCleared(notificationCenterPayload?.Message?.Data?.Metadata?.MessageId);
    }

    public bool CanProcess(NotificationCenterPayload payload)
    {
        // Selection depends only on the payload's in-app event type being LogoutUser.
        return payload.IsOfType(InAppNotificationEventType.LogoutUser);
    }
}
