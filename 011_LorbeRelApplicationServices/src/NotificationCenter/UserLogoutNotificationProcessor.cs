/*
 * Handles notification center payloads whose type is UserLogout. CanProcess selects these
 * payloads, and Process then tries a forced reauthorization. Only when that fails does it publish
 * LogoutRequested with the NotificationCenter origin, which LogoutHandler picks up. If the
 * reauthorization succeeds, the session is kept. In both cases the payload's history item is
 * marked as cleared. Any exception is logged and swallowed, so callers always see Process complete
 * normally.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.Services.NotificationCenter;

/// <summary>
/// Process notification message from NotificationCenter and if validation (token validity) is
/// failed proceed with logout command.
/// </summary>
public class UserLogoutNotificationProcessor : INotificationProcessor
{
    /// <summary>
    /// Used only to mark the processed message's history item as cleared, keyed by the message id.
    /// </summary>
    private readonly INotificationCenterHistory _notificationCenterHistory;
    private readonly ILorbeRelAuthorizer _lorbeRelAuthorizer;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<UserLogoutNotificationProcessor> _logger;
    private readonly IDeveloperAnalytics _developerAnalytics;

    /// <summary>
    /// Initializes a new instance of the <see cref="UserLogoutNotificationProcessor"/> class.
    /// </summary>
    /// <param name="notificationCenterHistory">Notification center history database.</param>
    /// <param name="eventFacade">Sends logout message.</param>
    /// <param name="logger">General logger.</param>
    /// <param name="lorbeRelAuthorizer">LorbeRel authorizer.</param>
    /// <param name="developerAnalytics">Developer analytics.</param>
    public UserLogoutNotificationProcessor(
        INotificationCenterHistory notificationCenterHistory,
        IEventFacade eventFacade,
        ILogger<UserLogoutNotificationProcessor> logger,
        ILorbeRelAuthorizer lorbeRelAuthorizer,
        IDeveloperAnalytics developerAnalytics)
    {
        _notificationCenterHistory = notificationCenterHistory;
        _lorbeRelAuthorizer = lorbeRelAuthorizer;
        _eventFacade = eventFacade;
        _logger = logger;
        _developerAnalytics = developerAnalytics;
    }

    /// <inheritdoc />
    public bool CanProcess(NotificationCenterPayload payload)
    {
        return payload.IsOfType(InAppNotificationEventType.UserLogout);
    }

    /// <inheritdoc />
    public async Task Process(NotificationCenterPayload notificationCenterPayload)
    {
        _logger.LogInformation("Received user logout message");
        try
        {
            _logger.LogDebug("Try to reauthorize");
            // A successful forced authorization means the session is still usable, so the logout
            // message is ignored in that case.
            var authorizationResult = await _lorbeRelAuthorizer.TryForceAuthorize();
            if (!authorizationResult.Success)
            {
                _logger.LogDebug("Logout notification message valid, should logout");
                // With the NotificationCenter origin, LogoutHandler skips UnAuthorize and
                // analytics reports the logout under the AlienUser code.
                await _eventFacade.PublishAsync(new LogoutRequested(LogoutOrigin.NotificationCenter));
            }
            else
            {
                _logger.LogDebug("Token was valid, logout will not be executed.");
            }

            // This runs for both outcomes, but it is skipped when authorization or publishing
            // throws, because control jumps to the catch.
            MarkHistoryItemAsCleared(notificationCenterPayload);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Logout by notification center encountered an error");
        }
    }

    private void MarkHistoryItemAsCleared(NotificationCenterPayload notificationCenterPayload)
    {
        // The null-conditional chain yields null if any level is missing, and then nothing is
        // marked.
        var messageId = notificationCenterPayload?.Message?.Data?.Metadata?.MessageId;
        if (messageId is not null)
        {
            _notificationCenterHistory.MarkHistoryItemAsCleared(messageId);
        }
    }
}
