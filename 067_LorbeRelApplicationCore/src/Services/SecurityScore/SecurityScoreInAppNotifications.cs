/*
 * Shows a one-time in-app notification that introduces the security score. On each
 * UiConnectionStateChanged it looks for a Connected state whose connection type is not Quick. It
 * then requires the security score feature to be on in config and the user not yet notified. When
 * both hold, it adds the notification and saves the notified flag, so later connections skip it.
 * Icon and image follow the current theme.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.UiStates;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using System.Threading;
using LorbeRel.Core.Enums;

namespace LorbeRel.Application.Core.Services.SecurityScore;

public class SecurityScoreInAppNotifications : IEventHandler<UiConnectionStateChanged>
{
    private readonly IAppSettingsManager _appSettings;
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly IFeatureConfigFacade _featureConfig;
    private readonly IThemeManager _themeManager;
    /// <summary>
    /// The dark image is used for any theme other than Light; the light image is used only for
    /// Light.
    /// </summary>
    private const string NotificationImageDark = "/../NewViews/SecurityScore/Assets/SecurityScore_notif_dark.svg";
    private const string NotificationImageLight = "/../NewViews/SecurityScore/Assets/SecurityScore_notif_light.svg";

    public SecurityScoreInAppNotifications(IAppSettingsManager appSettings,
        IInAppNotificationService inAppNotificationService,
        IFeatureConfigFacade featureConfig,
        IThemeManager themeManager)
    {
        _appSettings = appSettings;
        _inAppNotificationService = inAppNotificationService;
        _featureConfig = featureConfig;
        _themeManager = themeManager;
    }

    public async Task Handle(UiConnectionStateChanged notification, CancellationToken token)
    {
        // When ConnectionParameters is null, the null-conditional gives a null type, which is not
        // Quick, so the check passes.
        if (notification.State.State == VpnState.Connected &&
            notification.State.ConnectionParameters?.ConnectionType != ConnectionType.Quick)
        {
            // The feature config is awaited first; the settings are read only when the security
            // score is enabled.
            if (await _featureConfig.IsSecurityScoreEnabled() && !_appSettings.Get().SecurityScoreFeatureUserNotified)
            {
                PublishSecurityScoreNotification();
                // The flag is saved after AddNotification. If adding throws, the flag stays false
                // and the next qualifying connection tries again.
                _appSettings.Save(s => s.SecurityScoreFeatureUserNotified = true);
            }
        }
    }

    private void PublishSecurityScoreNotification()
    {
        // The action's type is Internal, and its target is the full name of
        // DisplaySecurityScoreTabMessage.
        var action = new InAppNotificationAction(
            TranslationKeys.DefaultThreatProtectionAvailableAction.GetValue(),
            TranslationKeys.DefaultThreatProtectionAvailableActionDescription.GetValue(),
            string.Empty,
            typeof(DisplaySecurityScoreTabMessage).FullName,
            InAppNotificationActionType.Internal);

        // The notification is not dismissible and expires seven days after creation in UTC.
        var notification = new AppNotification
        {
            Title = TranslationKeys.SecurityScoreNotificationTitle.GetValue(),
            Body = TranslationKeys.SecurityScoreNotificationBody1.GetValue(),
            IsImageSvg = true,
            Icon = GetThemeAwareImage(),
            Image = GetThemeAwareImage(),
            Expiry = DateTime.UtcNow.AddDays(7),
            Dismissible = false,
            Actions = new[]{
                action
            },
            Label = "security_score"
        };

        // Id and MessageId each get a new, separate GUID, and the state starts as New.
        var notificationData = new InAppNotificationData
        {
            Created = DateTime.UtcNow,
            Id = Guid.NewGuid(),
            MessageId = Guid.NewGuid().ToString(),
            State = InAppNotificationState.New,
            Type = InAppNotificationType.System,
            AppNotification = notification,
        };

        _inAppNotificationService.AddNotification(notificationData);
    }

    private string GetThemeAwareImage()
    {
        // Any theme value other than Light, including unrecognised ones, selects the dark asset.
        return _themeManager.GetCurrentTheme() != AppTheme.Light ? NotificationImageDark : NotificationImageLight;
    }
}
