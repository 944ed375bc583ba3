/*
 * Offers the user a reconnect to the fastest server when a server is unavailable, either as a
 * yes/no dialog or as a toast notification with one action. Both paths publish ChangeServerShown
 * with their origin. Accepting leads to Reconnect, which publishes a connection click event and
 * then a default reconnect request. The notification action carries the type name of
 * ReconnectToPreviousServerRequested, the same message this class handles in Handle.
 */
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Notifications.Popups;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Contracts.Models;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Tools;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Application.Services.Servers;

public class ServerUnavailableHandler : IServerUnavailableHandler, IEventHandler<ReconnectToPreviousServerRequested>
{
    private readonly IMessageBoxesHandler _messageBoxes;
    private readonly IEventFacade _eventFacade;
    private readonly IActionCenterNotificationManager _notificationManager;
    private readonly ILogger _log;

    public ServerUnavailableHandler(IMessageBoxesHandler messageBoxes, IEventFacade eventFacade, IActionCenterNotificationManager notificationManager, ILogger<ServerUnavailableHandler> log)
    {
        _messageBoxes = messageBoxes;
        _eventFacade = eventFacade;
        _notificationManager = notificationManager;
        _log = log;
    }

    public async Task SuggestReconnectViaApp()
    {
        var reconnect = await _messageBoxes.ShowYesNoDialog(
            TranslationKeys.ServerNotAvailableTitle.GetEnumValue(),
            TranslationKeys.ServerNotAvailableMessage.GetEnumValue(),
            TranslationKeys.ConnectToFastestServer.GetEnumValue(),
            TranslationKeys.Cancel.GetEnumValue());

        // Published only after the dialog closes, and is followed by ChangeServerProceeded with
        // the user's answer.
        _eventFacade.PublishAndForget(new ChangeServerShown(ChangeServerNotificationOrigin.App));

        if (reconnect)
        {
            _eventFacade.PublishAndForget(new ChangeServerProceeded(ChangeServerNotificationOrigin.App, true));
            // The dialog path uses the reconnect_popup parent name, while Handle uses
            // reconnecting_to_vpn, so the click event shows where the reconnect came from.
            await Reconnect("reconnect_popup");
        }
        else
        {
            _eventFacade.PublishAndForget(new ChangeServerProceeded(ChangeServerNotificationOrigin.App, false));
        }
    }

    public async Task<bool> SuggestReconnectViaNotification()
    {
        try
        {
            // The action arguments map the publish key to the assembly-qualified name of
            // ReconnectToPreviousServerRequested.
            var actionArgs = new NotificationActionArgs(
                "ServerUnavailable", new Dictionary<string, string>
                {
                    { Consts.ActionPublishBackendThreadMessage, typeof(ReconnectToPreviousServerRequested).AssemblyQualifiedName! }
                });
            // The arguments object is compressed with ObjectCompressor and passed as the action's
            // payload next to the button text.
            var notificationAction = new NotificationAction(
                TranslationKeys.ConnectToFastestServer.GetEnumValue(),
                ObjectCompressor.CompressObject(actionArgs));

            // Each call builds a notification with a fresh GUID message id and KeepOnScreen set,
            // using the same title and message keys as the dialog.
            var notification = new Notification
            {
                Actions = new List<NotificationAction> { notificationAction },
                Title = TranslationKeys.ServerNotAvailableTitle.GetEnumValue(),
                Content = TranslationKeys.ServerNotAvailableMessage.GetEnumValue(),
                MessageId = Guid.NewGuid().ToString(),
                KeepOnScreen = true
            };
            await _notificationManager.ShowNotificationAsync(notification);

            // Reached only after the notification was shown; any exception before this is logged,
            // returns false and publishes nothing.
            _eventFacade.PublishAndForget(new ChangeServerShown(ChangeServerNotificationOrigin.Notification));
            return true;
        }
        catch (Exception e)
        {
            _log.LogError(e, "Failed to show notification");
            return false;
        }
    }

    /// <summary>
    /// Reconnects without a prompt; the cancellation token is not passed on to Reconnect.
    /// </summary>
    public async Task Handle(ReconnectToPreviousServerRequested notification, CancellationToken cancellationToken) => await Reconnect("reconnecting_to_vpn");

    private async Task Reconnect(string parentName)
    {
        // The click event is fire-and-forget, but the reconnect request is awaited, so callers
        // complete only after PublishAsync does.
        _eventFacade.PublishAndForget(new UiConnectionClicked(parentName, "connect_to_fastest"));
        await _eventFacade.PublishAsync(
            new LegacyReconnectRequested(
                VpnReconnectRequested.Default
            )
        );
    }
}
