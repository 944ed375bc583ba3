/*
 * Turns a leak-data notification-center payload into an in-app notification and hands it to the
 * in-app notification service. CanProcess filters by event type, and Process builds the
 * notification and adds it. Building reads the current theme to pick a dark or light SVG icon and
 * takes all visible text from translation keys. The notification offers one deep-link action to
 * the breach scanner settings, expires seven days after creation and carries the payload's message
 * id when there is one.
 */
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Core.Common;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Resources;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.NotificationCenter
{
    // Found before 067's same-named TranslationKeysExtensions, so GetValue and GetTranslation bind to 036's.
    using LorbeRel.Core.Extensions;

    public class DarkWebMonitorNotificationProcessor : INotificationProcessor
    {
        private readonly IInAppNotificationService _inAppNotificationService;
        private readonly IThemeManager _themeManager;

        /// <summary>
        /// The two icon paths GetSmallIcon chooses between; the dark one serves every theme except
        /// Light.
        /// </summary>
        private const string UnSafeBreachScannerIconSmallDark = "/../NewViews/BreachScanner/Assets/UnSafeBreachScanner_Dark.svg";
        private const string UnSafeBreachScannerIconSmallLight = "/../NewViews/BreachScanner/Assets/UnSafeBreachScanner_Light.svg";

        public DarkWebMonitorNotificationProcessor(IInAppNotificationService inAppNotificationService, IThemeManager themeManager)
        {
            _inAppNotificationService = inAppNotificationService;
            _themeManager = themeManager;
        }

        public bool CanProcess(NotificationCenterPayload payload)
        {
            // Only payloads with the LeakDataEvent type reach Process; the rest of the payload is
            // not checked here.
            return payload.IsOfType(InAppNotificationEventType.LeakDataEvent);
        }

        public async Task Process(NotificationCenterPayload payload)
        {
            // Each call builds and adds a new notification object; nothing from the payload except
            // its message id goes into it.
            var newLeakNotification = CreateNewLeakNotification(payload);
            _inAppNotificationService.AddNotification(newLeakNotification);
        }

        private InAppNotificationData CreateNewLeakNotification(NotificationCenterPayload payload)
        {
            // Created and Expiry each read DateTime.UtcNow, so Expiry is about seven days after
            // Created: created at 10:00 UTC, it expires at 10:00 UTC a week later. The
            // null-conditional chain on MessageId yields null instead of throwing when Message,
            // Data or Metadata is missing. The action's link is Consts.DeepLinkProtocol followed
            // by "breachscannersettings".
            return new InAppNotificationData()
            {
                AppNotification = new AppNotification
                {
                    Body = TranslationKeys.DarkWebMonitorWarningNotificationBody.GetValue(),
                    Title = TranslationKeys.DarkWebMonitorWarningNotificationTitle.GetValue(),
                    Icon = GetSmallIcon(),
                    IsImageSvg = true,
                    Actions = new List<InAppNotificationAction> 
                    {
                        new(
                            TranslationKeys.DarkWebMonitorWarningNotificationButtonLabel.GetValue(),
                            TranslationKeys.DarkWebMonitorWarningNotificationHint.GetValue(),
                            string.Empty,
                            $"{Consts.DeepLinkProtocol}breachscannersettings",
                            InAppNotificationActionType.DeepLinkProtocol)
                    },
                    Expiry = DateTime.UtcNow.AddDays(7),
                    Dismissible = true
                },
                Created = DateTime.UtcNow,
                MessageId = payload?.Message?.Data?.Metadata?.MessageId,
                Origin = NotificationOrigin.Backend,
                Type = InAppNotificationType.DismissGroup
            };
        }

        private string GetSmallIcon()
        {
            var currentTheme = _themeManager.GetCurrentTheme();
            // Any value other than AppTheme.Light falls back to the dark icon.
            return currentTheme != AppTheme.Light ? UnSafeBreachScannerIconSmallDark : UnSafeBreachScannerIconSmallLight;
        }
    }
}
