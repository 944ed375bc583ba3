/*
 * Shows and removes the single reconnect in-app notification for connection retries, and tracks
 * the last one added in _lastReconnectNotification. Both public show methods pick translated title
 * and body text and pass them to one private builder. The builder adds a new notification only
 * when the tracked one is no longer active in the notification service. Activity is judged by
 * looking the tracked notification up by MessageId and checking its expiry, so the stored
 * reference alone is not enough. Removal takes it out of the service and publishes a preview-clear
 * message with the same MessageId.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Melranex.UI.Controls.Theming;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Application.Services.InAppNotifications;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.InAppNotifications;

namespace LorbeRel.Application.UIServices.Connection;

public class ConnectionInAppNotifications : IConnectionInAppNotifications
{
    /// <summary>
    /// Lifetime of each reconnect notification; once it has passed, the notification no longer
    /// counts as active and a new one can be shown.
    /// </summary>
    private const int ExpiryTimeMinutes = 15;

    private const string ReconnectNotificationImageLight =
        "pack://application:,,,/LorbeRel.Application;component/UIServices/Connection/Assets/ReconnectImageLight.svg";

    private const string ReconnectNotificationImageDark =
        "pack://application:,,,/LorbeRel.Application;component/UIServices/Connection/Assets/ReconnectImageDark.svg";

    private const string NoInternetNotificationImageLight =
        "pack://application:,,,/LorbeRel.Application;component/UIServices/Connection/Assets/NoInternetImageLight.svg";

    private const string NoInternetNotificationImageDark =
        "pack://application:,,,/LorbeRel.Application;component/UIServices/Connection/Assets/NoInternetImageDark.svg";

    private readonly ILogger _log;
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly IEventFacade _eventFacade;
    private readonly IThemeManager _themeManager;

    /// <summary>
    /// Last reconnect notification added; it is set before AddNotification and never cleared, so
    /// activity is always confirmed through the service lookup.
    /// </summary>
    private InAppNotificationData? _lastReconnectNotification;

    public ConnectionInAppNotifications(
        IInAppNotificationService inAppNotificationService,
        IEventFacade eventFacade,
        IThemeManager themeManager,
        ILogger<ConnectionInAppNotifications> log)
    {
        _log = log;
        _inAppNotificationService = inAppNotificationService;
        _eventFacade = eventFacade;
        _themeManager = themeManager;
    }

    public void ShowRetryReconnectInAppNotification(bool fromNoNet)
    {
        // fromNoNet only changes the text; the image, expiry and type are the same in both cases.
        var title = fromNoNet ? TranslationKeys.ReconnectNotification_NoNetTitle.GetEnumValue() : TranslationKeys.ReconnectNotification_Title.GetEnumValue();
        var body = fromNoNet ? TranslationKeys.ReconnectNotification_NoNetBody.GetEnumValue() : TranslationKeys.ReconnectNotification_Body.GetEnumValue();

        ShowRetryReconnectInAppNotification(title, body);
    }

    private void ShowRetryReconnectInAppNotification(string title, string body)
    {
        // Keeps at most one live reconnect notification: a second call while the first is still
        // unexpired in the service does nothing.
        if (ActiveReconnectNotificationExists())
        {
            _log.LogDebug("Retry Protocol in app notification already showed");
            return;
        }

        // Not dismissible, so it stays until it is removed or expires. Icon and Image both use the
        // themed SVG resolved at creation, so a later theme change does not alter it.
        var appNotification = new AppNotification
        {
            Title = title,
            Body = body,
            IsImageSvg = true,
            Icon = GetReconnectThemedImage(),
            Image = GetReconnectThemedImage(),
            Expiry = DateTime.UtcNow.AddMinutes(ExpiryTimeMinutes),
            Dismissible = false,
        };

        var inAppNotification = new InAppNotificationData
        {
            Created = DateTime.UtcNow,
            Id = Guid.NewGuid(),
            MessageId = Guid.NewGuid().ToString(),
            State = InAppNotificationState.Created,
            Type = InAppNotificationType.Precedence,
            AppNotification = appNotification,
        };

        _lastReconnectNotification = inAppNotification;
        _inAppNotificationService.AddNotification(inAppNotification);
        _log.LogDebug("Retry Protocol in app notification showed");
    }

    public void ShowContinuousRetryReconnectInAppNotification()
    {
        ShowRetryReconnectInAppNotification(
            TranslationKeys.ReconnectNotification_Title.GetEnumValue(),
            TranslationKeys.ReconnectNotification_KillswitchBody.GetEnumValue());
    }

    public async Task RemoveActiveReconnectNotification()
    {
        // Skips both the removal and the clear message when the tracked notification is missing or
        // expired, for example once its 15 minutes have passed.
        if (!ActiveReconnectNotificationExists())
        {
            return;
        }

        if (_lastReconnectNotification != null)
        {
            _inAppNotificationService.RemoveNotification(_lastReconnectNotification);
            await _eventFacade.PublishAsync(new InAppNotificationPreviewClearMessage(
                _lastReconnectNotification.MessageId), CancellationToken.None);
        }
    }

    private bool ActiveReconnectNotificationExists()
    {
        if (_lastReconnectNotification == null)
        {
            return false;
        }

        try
        {
            // A NullReferenceException from this lookup is caught below and read as no active
            // notification.
            var notification = _inAppNotificationService.GetNotification(_lastReconnectNotification.MessageId);
            return !IsNullOrExpired(notification)
                   && notification!.MessageId == _lastReconnectNotification.MessageId;
        }
        catch (NullReferenceException)
        {
            return false;
        }
    }

    private static bool IsNullOrExpired(InAppNotificationData? notification)
    {
        // A null notification or a null AppNotification both count as expired. Example: a
        // notification added at 10:00 UTC has an expiry of 10:15, so a check at 10:16 returns true
        // and a new reconnect notification may be shown.
        return notification?.AppNotification is not { } appNotification ||
               appNotification.Expiry.ToUniversalTime() < DateTime.UtcNow;
    }

    private string GetReconnectThemedImage()
    {
        // Any theme other than Light gets the dark asset.
        return _themeManager.GetActiveTheme() switch
        {
            Theme.Light => ReconnectNotificationImageLight,
            _ => ReconnectNotificationImageDark
        };
    }

    private string GetNoInternetThemedImage()
    {
        return _themeManager.GetActiveTheme() switch
        {
            Theme.Light => NoInternetNotificationImageLight,
            _ => NoInternetNotificationImageDark
        };
    }
}
