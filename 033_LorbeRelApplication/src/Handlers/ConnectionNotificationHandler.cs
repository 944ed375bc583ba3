/*
 * Turns VPN error and connection-state events into Action Center notifications. Error messages are
 * shown for every error not flagged as exit node, whatever the ShowNotifications setting. State
 * changes are shown only when that setting is on and the state has a server name. Both paths go
 * through ShowNotification, which builds a notification with a fixed title and a fresh message id.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Application.Localization;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models;
using LorbeRel.Application.Core.Errors;
using ConnectionErrorMessage = BrareVan.LorbeRel.Vpn.Contracts.Notifications.ConnectionErrorMessage;
using LorbeRel.Core.Models.ToastNotifications.Notifications;
using LorbeRel.Application.Localization.Extensions;

namespace LorbeRel.Application.Handlers;

public class ConnectionNotificationHandler : IEventHandler<ConnectionErrorMessage>,
    IEventHandler<VpnConnectionStateChanged>
{
    private readonly IAppSettingsManager _settingsManager;
    private readonly IActionCenterNotificationManager _notificationManager;
    private readonly IServerDisplayNameFormatter _serverDisplayNameFormatter;

    public ConnectionNotificationHandler(
        IAppSettingsManager settingsManager,
        IActionCenterNotificationManager notificationManager,
        IServerDisplayNameFormatter serverDisplayNameFormatter)
    {
        _settingsManager = settingsManager;
        _notificationManager = notificationManager;
        _serverDisplayNameFormatter = serverDisplayNameFormatter;
    }

    public Task Handle(ConnectionErrorMessage notification, CancellationToken cancellationToken)
    {
        // Errors flagged as exit node produce no notification.
        if (!notification.IsExitNode)
        {
            ShowNotification(notification.UserMessage);
        }

        return Task.CompletedTask;
    }

    public Task Handle(VpnConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        // Settings are read on each event, so a change to ShowNotifications applies from the next
        // state change without re-creating the handler.
        var setting = _settingsManager.Get();

        // Return early if showing notifications is off or missing server info
        if (!setting.ShowNotifications || string.IsNullOrEmpty(notification.State.ServerName()))
        {
            return Task.CompletedTask;
        }

        // The server name check above only gates the event; the text shown uses the formatter's
        // display name for the active server.
        var serverName = _serverDisplayNameFormatter.Format(notification.State.ActiveServer);

        // Only Connected and Disconnected produce a notification; every other state falls through
        // and nothing is shown.
        switch (notification.State.State)
        {
            case VpnState.Connected:
                // The show task is not awaited; SafeIgnore lets Handle return a completed task at
                // once instead of waiting for the notification.
                ShowNotification(TranslationKeys.ConnectedToServerNotification.GetEnumFormattedValue(serverName))
                    .SafeIgnore();
                break;
            case VpnState.Disconnected:
                ShowNotification(TranslationKeys.DisconnectedFromServerNotification.GetEnumFormattedValue(serverName))
                    .SafeIgnore();
                break;
        }

        return Task.CompletedTask;
    }

    private Task ShowNotification(string message)
    {
        // A new Guid per call gives each notification its own MessageId, even when the same text
        // repeats.
        return _notificationManager.ShowNotificationAsync(new Notification()
        {
            Title = "LorbeRel",
            Content = message,
            MessageId = Guid.NewGuid().ToString()
        });
    }
}
