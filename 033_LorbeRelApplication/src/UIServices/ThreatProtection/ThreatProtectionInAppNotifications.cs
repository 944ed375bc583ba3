/*
 * Shows a one-time in-app notification that asks the user to turn on deep file scanning, and
 * removes it once deep scan is enabled. A DeepScanRequired event is ignored when settings already
 * record the user as notified or deep scan as on. Otherwise the notification is built with
 * theme-dependent artwork and a three-day expiry, added to the notification service, and the
 * notified flag is saved. A DeepScanEnabled event finds the notification by its label and removes
 * it, unless it is missing or already expired.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Application.UIServices.Theming;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using AppThemePreference = LorbeRel.Core.Contracts.Enums.AppThemePreference;

namespace LorbeRel.Application.UIServices.ThreatProtection;

public class ThreatProtectionInAppNotifications :
    IUiEventHandler<ThreatProtectionDeepScanRequired>,
    IUiEventHandler<ThreatProtectionDeepScanEnabled>
{
    private readonly IAppSettingsManager _appSettings;
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly IThemeManager _themeManager;

    /// <summary>
    /// Picked by GetThemeAwareDeepScanNotificationImage. The dark image also serves as the fallback
    /// for any theme preference other than Light.
    /// </summary>
    private const string DeepScanNotificationImageLight = "/../Views/ThreatProtection/Assets/TP_AppNotification_DeepScan_Light.svg";
    private const string DeepScanNotificationImageDark = "/../Views/ThreatProtection/Assets/TP_AppNotification_DeepScan_Dark.svg";

    public ThreatProtectionInAppNotifications(IAppSettingsManager appSettings, IInAppNotificationService inAppNotificationService, IThemeManager themeManager)
    {
        _appSettings = appSettings;
        _inAppNotificationService = inAppNotificationService;
        _themeManager = themeManager;
    }

    public async Task Handle(ThreatProtectionDeepScanEnabled message, CancellationToken token)
    {
        // Deep scan is now on, so the prompt is removed. The lookup goes by label, because the
        // notification's Id is not stored anywhere in this class.
        RemoveActiveDeepScanNotification();
    }

    public async Task Handle(ThreatProtectionDeepScanRequired notification, CancellationToken token)
    {
        // Settings are read through two separate Get calls, each supplying one flag.
        var userAlreadyNotified = _appSettings.Get().ThreatProtectionDeepScanFeatureUserNotified;
        var deepScanEnabled = _appSettings.Get().FilesDeepScanEnabled;

        // Either flag stops the notification. PublishDeepScanNotification sets the notified flag,
        // so every later DeepScanRequired event returns here.
        if (userAlreadyNotified || deepScanEnabled)
        {
            return;
        }

        PublishDeepScanNotification();
    }

    private void PublishDeepScanNotification()
    {
        string title = TranslationKeys.TpNotificationTitle.GetValue();
        string body = TranslationKeys.ThreatProtectionNotificationContentDeepScanBody.GetValue();
        string headline = TranslationKeys.ThreatProtectionNotificationHeadlineDeepScanBody.GetValue();
        string mainBodyText = TranslationKeys.TpNotificationBody.GetValue();
        string buttonText = TranslationKeys.TpNotificationButtonText.GetValue();
        string primaryBtnText = TranslationKeys.CommonLater.GetValue();
        // Expiry is measured from creation. A notification created at time T gets Expiry T plus 3
        // days, and IsExpired becomes true after that moment.
        int expirationTimeInDays = 3;

        var action = CreateDeepScanInAppNotification(title, body, headline, mainBodyText, buttonText, primaryBtnText, expirationTimeInDays);

        _inAppNotificationService.AddNotification(action);
        // The flag is saved after the notification is added. Without it, every DeepScanRequired
        // event would add another copy.
        _appSettings.Save((SettingsDto x) => x.ThreatProtectionDeepScanFeatureUserNotified = true);
    }

    private InAppNotificationData CreateDeepScanInAppNotification(string title, string body, string headline, string mainBodyText, string buttonText, string primaryBtnText, int expirationTimeInDays)
    {
        // The single action carries buttonText and the CommonLater text, an empty string, and the
        // full type name of ThreatProtectionTurnOnDeepScan, and it is marked Primary.
        var deepScanButtonAction = new InAppNotificationAction
        (
            buttonText,
            primaryBtnText,
            string.Empty,
            typeof(ThreatProtectionTurnOnDeepScan).FullName,
            InAppNotificationActionType.Primary
        );

        InAppNotificationData inAppNotificationData = new InAppNotificationData
        {
            Created = DateTime.UtcNow,
            Id = Guid.NewGuid(),
            MessageId = Guid.NewGuid().ToString(),
            State = InAppNotificationState.Unseen,
            Type = InAppNotificationType.Notification,
            AppNotification = new AppNotification
            {
                Title = title,
                Body = body,
                Headline = headline,
                MainBodyText = mainBodyText,
                IsImageSvg = true,
                Icon = GetThemeAwareDeepScanNotificationImage(),
                Image = GetThemeAwareDeepScanNotificationImage(),
                Expiry = DateTime.UtcNow.AddDays(expirationTimeInDays),
                Dismissible = false,
                Label = "threat_protection_deepscan_notification",
                Actions = new[] { deepScanButtonAction },
            },
        };

        return inAppNotificationData;
    }

    private void RemoveActiveDeepScanNotification()
    {
        var activeDeepScanNotification = GetActiveDeepScanNotification();

        // For this reference type, default is null. Null means the notification was not found, has
        // expired, or the lookup threw a NullReferenceException.
        if (activeDeepScanNotification == default)
        {
            return;
        }

        _inAppNotificationService.RemoveNotification(activeDeepScanNotification);
    }

    private InAppNotificationData GetActiveDeepScanNotification()
    {
        const string label = "threat_protection_deepscan_notification";

        InAppNotificationData tpDeepScanNotification;
        try
        {
            tpDeepScanNotification = _inAppNotificationService
                .GetNotifications()
                .FirstOrDefault(n => n.AppNotification.Label == label)!;
        }
        catch (NullReferenceException)
        {
            // A NullReferenceException anywhere in the lookup is treated as no notification found.
            // One example is an entry whose AppNotification is null.
            return default;
        }

        // An expired notification is left in the service and reported as not found, so
        // RemoveActiveDeepScanNotification does not remove it.
        if (IsExpired(tpDeepScanNotification))
        {
            return default;
        }

        return tpDeepScanNotification;
    }

    private bool IsExpired(InAppNotificationData? notification)
    {
        // A null notification or AppNotification gives a null expiry and so returns false.
        // ToUniversalTime leaves a value whose Kind is already Utc unchanged. Example: created at
        // T, checked at T plus 4 days, gives true.
        var notificationExpiry = notification?.AppNotification?.Expiry.ToUniversalTime();
        var utcNow = DateTime.UtcNow;

        return notificationExpiry.HasValue && notificationExpiry.Value < utcNow;
    }

    private string GetThemeAwareDeepScanNotificationImage()
    {
        const string materialYouDefaultImage = DeepScanNotificationImageDark;

        return _themeManager.GetThemePreference() switch
        {
            AppThemePreference.Dark => DeepScanNotificationImageDark,
            AppThemePreference.Light => DeepScanNotificationImageLight,
            _ => materialYouDefaultImage,
        };
    }
}
