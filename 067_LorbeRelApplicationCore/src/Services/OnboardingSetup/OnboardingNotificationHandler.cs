/*
 * Turns onboarding failure and Firefox events into in-app notifications. Each handler builds an
 * AppNotification with translated text, a theme-dependent SVG icon and a 72-hour expiry. It wraps
 * that in InAppNotificationData with fresh identifiers and adds it to the notification service
 * synchronously. The VPN settings failure notification is added at most once per handler instance,
 * since several onboarding options can each publish that event.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Core.Common;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Onboarding;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.ThreatProtection;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages.Onboarding;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.Services.OnboardingSetup
{
    public class OnboardingNotificationHandler : IEventHandler<ThreatProtectionSavingFailed>,
        IEventHandler<FirefoxProcessFound>,
        IEventHandler<VpnSettingsSavingFailed>
    {
        private readonly IInAppNotificationService _inAppNotificationService;
        private readonly IThemeManager _themeManager;
        /// <summary>
        /// Set on the first VpnSettingsSavingFailed and never cleared, so later failures from other
        /// options are dropped for the life of this instance.
        /// </summary>
        private bool _vpnSettingNotifAlreadyShown;
        /// <summary>
        /// Hours added to the current UTC time to form each notification's Expiry.
        /// </summary>
        private const int ExpiryTime = 72; // hours
        /// <summary>
        /// Icon paths for each notification, each in a light and a dark variant picked by the
        /// current theme.
        /// </summary>
        private const string TpNotificationImageLight = "/../NewViews/Onboarding/Assets/tpimage_light.svg";
        private const string TpNotificationImageDark = "/../NewViews/Onboarding/Assets/tpimage_dark.svg";
        private const string TpFirefoxNotificationImageLight = "/../NewViews/Onboarding/Assets/firefox_light.svg";
        private const string TpFirefoxNotificationImageDark = "/../NewViews/Onboarding/Assets/firefox_dark.svg";
        private const string SettingsNotificationImageLight = "/../NewViews/Onboarding/Assets/settings_light.svg";
        private const string SettingsNotificationImageDark = "/../NewViews/Onboarding/Assets/settings_dark.svg";
        

        public OnboardingNotificationHandler(IInAppNotificationService inAppNotificationService, IThemeManager themeManager)
        {
            _inAppNotificationService = inAppNotificationService;
            _themeManager = themeManager;
        }

        public Task Handle(ThreatProtectionSavingFailed notification, CancellationToken cancellationToken)
        {
            // The notification is built at handling time, so its text, icon and expiry reflect the
            // theme and clock at that moment.
            _inAppNotificationService.AddNotification(CreateTpNotification());
            return Task.CompletedTask;
        }
        
        public Task Handle(FirefoxProcessFound notification, CancellationToken cancellationToken)
        {
            // The Firefox notification carries no action button, only text and an icon.
            _inAppNotificationService.AddNotification(CreateTpFirefoxNotification());
            return Task.CompletedTask;
        }

        public Task Handle(VpnSettingsSavingFailed notification, CancellationToken cancellationToken)
        {
            // The auto-connect, kill switch and quick connect options all publish this same event
            // when their save fails. Without this check, one save could stack several identical
            // notifications.
            if (_vpnSettingNotifAlreadyShown)
            {
                return Task.CompletedTask;
            }

            _vpnSettingNotifAlreadyShown = true;
            _inAppNotificationService.AddNotification(CreateVpnSettingsNotification());
            return Task.CompletedTask;
        }

        private string GetTpThemeAwareImage()
        {
            // Any theme other than Light gets the dark icon, not just Dark itself.
            return _themeManager.GetCurrentTheme() != AppTheme.Light ?
                TpNotificationImageDark : 
                TpNotificationImageLight;
        }

        /// <summary>
        /// Same light/dark rule as the threat protection icon.
        /// </summary>
        private string GetFirefoxThemeAwareImage()
        {
            return _themeManager.GetCurrentTheme() != AppTheme.Light ?
                TpFirefoxNotificationImageDark : 
                TpFirefoxNotificationImageLight;
        }

        private string GetSettingsThemeAwareImage()
        {
            return _themeManager.GetCurrentTheme() != AppTheme.Light ?
                SettingsNotificationImageDark : 
                SettingsNotificationImageLight;
        }
        
        private InAppNotificationData CreateTpNotification()
        {
            // The action carries the full type name of DisplayThreatProtectionTabMessage, with the
            // two middle arguments left empty, and uses the translated Ok_Understood_Capitalized
            // text as its label.
            var inAppNotificationAction = new InAppNotificationAction(
                TranslationKeys.Ok_Understood_Capitalized.GetValue(),
                string.Empty,
                string.Empty,
                typeof(DisplayThreatProtectionTabMessage).FullName);

            // Dismissible lets the notification be closed before its expiry, which is counted in
            // UTC like the Created time set in the wrapper.
            var appNotification = new AppNotification
            {
                Title = TranslationKeys.Onboarding_TryBetterBrowsing.GetValue(),
                Body = TranslationKeys.Onboarding_TryBetterBrowsingDescription.GetValue(),
                IsImageSvg = true,
                Icon = GetTpThemeAwareImage(),
                Expiry = DateTime.UtcNow.AddHours(ExpiryTime),
                Dismissible = true,
                Actions = new [] { inAppNotificationAction }
            };

            return CreateInAppNotificationData(appNotification);
        }
        
        private InAppNotificationData CreateTpFirefoxNotification()
        {
            var appNotification = new AppNotification
            {
                Title = TranslationKeys.Onboarding_Notification_FirefoxA.GetValue(),
                Body = TranslationKeys.Onboarding_Notification_FirefoxB.GetValue(),
                IsImageSvg = true,
                Icon = GetFirefoxThemeAwareImage(),
                Expiry = DateTime.UtcNow.AddHours(ExpiryTime),
                Dismissible = true,
            };

            return CreateInAppNotificationData(appNotification);
        }

        private InAppNotificationData CreateVpnSettingsNotification()
        {
            // Same action shape as the threat protection one, but it names OpenSettingsMessage
            // instead.
            var inAppNotificationAction = new InAppNotificationAction(
                TranslationKeys.Onboarding_Notification_VPNSettings.GetValue(),
                string.Empty,
                string.Empty,
                typeof(OpenSettingsMessage).FullName);

            var appNotification = new AppNotification
            {
                Title = TranslationKeys.Onboarding_Notification_SettingsA.GetValue(),
                Body = TranslationKeys.Onboarding_Notification_SettingsB.GetValue(),
                IsImageSvg = true,
                Icon = GetSettingsThemeAwareImage(),
                Expiry = DateTime.UtcNow.AddHours(ExpiryTime),
                Dismissible = true,
                Actions = new [] { inAppNotificationAction }
            };

            return CreateInAppNotificationData(appNotification);
        }

        /// <summary>
        /// Shared wrapper for all three notifications. Each call gets one new Guid for Id and a
        /// separate one for MessageId, starts in the NotShown state, and is tagged as ProductNews
        /// with Backend origin.
        /// </summary>
        private InAppNotificationData CreateInAppNotificationData(AppNotification appNotification)
        {
            return new InAppNotificationData
            {
                Created = DateTime.UtcNow,
                Id = Guid.NewGuid(),
                MessageId = Guid.NewGuid().ToString(),
                State = InAppNotificationState.NotShown,
                Type = InAppNotificationType.ProductNews,
                Origin = NotificationOrigin.Backend,
                AppNotification = appNotification,
            };
        }

    }
}
