/*
 * Raises an in-app tip when Threat Protection saving fails and withdraws it once the Threat
 * Protection tab is requested. The failure handler builds a non-dismissible notification whose
 * single action names the DisplayThreatProtectionTab event type, keeps it in _lastNotification and
 * adds it to the notification service. The tab handler removes that remembered notification only
 * if the service still returns it unexpired and with the same MessageId.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Melranex.UI.Controls.Theming;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages.Onboarding;
using LorbeRel.Core.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Resources;

namespace LorbeRel.Application.UIServices.OnboardingSetup;

public class OnboardingNotificationHandler :
    IEventHandler<ThreatProtectionSavingFailed>,
    IUiEventHandler<DisplayThreatProtectionTab>
{
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly IThemeManager _themeManager;
    /// <summary>
    /// Hours added to the creation time; a notification created at 10:00 UTC expires at 10:00 UTC
    /// three days later.
    /// </summary>
    private const int ExpiryTime = 72;
    /// <summary>
    /// Only the most recent notification is tracked; each failure overwrites it, so earlier tips
    /// are not removed by the tab handler.
    /// </summary>
    private InAppNotificationData? _lastNotification;

    private const string TpNotificationImageLight = "/../Views/Onboarding/Assets/tpimage_light.svg";
    private const string TpNotificationImageDark = "/../Views/Onboarding/Assets/tpimage_dark.svg";

    public OnboardingNotificationHandler(IInAppNotificationService inAppNotificationService, IThemeManager themeManager)
    {
        _inAppNotificationService = inAppNotificationService;
        _themeManager = themeManager;
    }

    public Task Handle(DisplayThreatProtectionTab message, CancellationToken token)
    {
        RemoveActiveNotification();
        return Task.CompletedTask;
    }

    public Task Handle(ThreatProtectionSavingFailed notification, CancellationToken cancellationToken)
    {
        InAppNotificationData tpNotification = CreateTpNotification();
        _lastNotification = tpNotification;
        _inAppNotificationService.AddNotification(tpNotification);

        return Task.CompletedTask;
    }

    private string GetTpThemeAwareImage()
    {
        // The icon is picked once, when the notification is built, so a later theme change does
        // not swap it.
        return _themeManager.GetActiveTheme() == Theme.Light ? TpNotificationImageLight : TpNotificationImageDark;
    }

    private InAppNotificationData CreateTpNotification()
    {
        // The button names the DisplayThreatProtectionTab event type, the same type this class
        // handles to remove the notification.
        InAppNotificationAction action = InAppNotificationAction.CreateApplicationActionFromEvent(
            TranslationKeys.RestartThreatProtectionButton.GetValue(),
            typeof(DisplayThreatProtectionTab));

        string title = TranslationKeys.TpNotificationTitle.GetValue();
        string body = TranslationKeys.TpNotificationMessage.GetValue();

        AppNotification appNotification = new AppNotification
        {
            Title = title,
            Body = body,
            IsImageSvg = true,
            Icon = GetTpThemeAwareImage(),
            Expiry = DateTime.UtcNow.AddHours(ExpiryTime),
            Dismissible = false,
            Actions = [action]
        };

        return CreateInAppNotificationData(appNotification);
    }

    private static InAppNotificationData CreateInAppNotificationData(AppNotification appNotification) =>
        new()
        {
            Created = DateTime.UtcNow,
            Id = Guid.NewGuid(),
            MessageId = Guid.NewGuid().ToString(),
            State = InAppNotificationState.Disappeared,
            Type = InAppNotificationType.Tip,
            Origin = NotificationOrigin.Core,
            AppNotification = appNotification
        };

    private void RemoveActiveNotification()
    {
        if (ActiveNotificationExists() && _lastNotification != null)
        {
            _inAppNotificationService.RemoveNotification(_lastNotification);
        }
    }

    private bool ActiveNotificationExists()
    {
        if (_lastNotification is null)
        {
            return false;
        }

        InAppNotificationData? notification;
        // A NullReferenceException from the lookup is treated as no active notification instead of
        // being propagated.
        try
        {
            notification = _inAppNotificationService.GetNotification(_lastNotification.MessageId!);
        }
        catch (NullReferenceException)
        {
            return false;
        }

        // Example: if the service returns the notification but its expiry has passed, this returns
        // false and nothing is removed.
        return notification is not null && !IsExpired(notification) && notification.MessageId == _lastNotification.MessageId;
    }

    private static bool IsExpired(InAppNotificationData? notification)
    {
        DateTime? expirationTime = notification?.AppNotification?.Expiry.ToUniversalTime();
        DateTime curTime = DateTime.UtcNow;

        // A missing notification or AppNotification gives no expiry and counts as not expired;
        // otherwise the expiry, converted to UTC, must be earlier than now.
        return expirationTime.HasValue && expirationTime.GetValueOrDefault() < curTime;
    }
}
