/*
 * Shows the translated continuous-retry reconnect message, with the kill-switch body text, as an
 * action center toast through IActionCenterNotificationManager.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Resources;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Application.UIServices.Connection;

public class ConnectionToastNotificationsService : IConnectionToastNotificationsService
{
    private readonly IActionCenterNotificationManager _toastNotificationManager;

    public ConnectionToastNotificationsService(IActionCenterNotificationManager toastNotificationManager)
    {
        _toastNotificationManager = toastNotificationManager;
    }

    public Task ShowContinuousRetryReconnectToastNotification()
    {
        var notification = new Notification
        {
            Title = TranslationKeys.ReconnectNotification_Title.GetEnumValue(),
            Content = TranslationKeys.ReconnectNotification_KillswitchBody.GetEnumValue(),
            MessageId = Guid.NewGuid().ToString()
        };
        return _toastNotificationManager.ShowNotificationAsync(notification, 3);
    }
}
