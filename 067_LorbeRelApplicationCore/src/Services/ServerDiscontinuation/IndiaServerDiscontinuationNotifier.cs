/*
 * Shows an in-app notice about a server discontinuation when the VPN connects to a server in one
 * country. It listens to the connection's StateChanged event and, on each change, checks a remote
 * feature flag, a shown-count kept in app settings, and then the connected state and country code,
 * in that order. When every check passes it builds an in-app notification with a single link
 * action, hands it to the notification service and then increments the stored count, so the notice
 * is published at most a fixed number of times.
 */
using System;
using System.Threading.Tasks;

using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.Core.Services.ServerDiscontinuation
{
    [Obsolete("WVPN-3495 remove after India servers are off")]
    public class IndiaServerDiscontinuationNotifier
    {
        private static readonly string _indiaCountryCode = "IN";
        /// <summary>
        /// Cap on how many times the notice is published: with 3, stored counts 0, 1 and 2 pass the
        /// check, the third publish raises the count to 3, and every later connect is ignored.
        /// </summary>
        private static readonly int _notificationCountMax = 3;

        private readonly IAppSettingsManager _appSettings;
        private readonly IInAppNotificationService _inAppNotificationService;
        private readonly IFeatureConfigFacade _featureConfig;

        public IndiaServerDiscontinuationNotifier(
            IAppSettingsManager appSettings,
            IInAppNotificationService inAppNotificationService,
            IUiVpnConnection connection,
            IFeatureConfigFacade featureConfig)
        {
            _appSettings = appSettings;
            _inAppNotificationService = inAppNotificationService;
            _featureConfig = featureConfig;

            // The connection is not kept in a field; this handler runs on every state change, not
            // only on connects, and the checks below filter out the rest.
            connection.StateChanged += async (sender, args) => await TryShowDiscontinuationNotification(args);
        }

        private async Task TryShowDiscontinuationNotification(GroupStateChangedEventArgs args)
        {
            var isNotificationEnabled = await _featureConfig.IsIndiaDiscontinuationNotificationEnabled();
            if (!isNotificationEnabled)
            {
                return;
            }

            if (_appSettings.Get().IndiaDiscontinuationInAppNotificationShownCount >= _notificationCountMax)
            {
                return;
            }

            // Both conditions must hold: a non-connected state, or a connection to any other
            // country, returns without touching the count.
            if (args.State.State != VpnState.Connected || !args.State.CountryCode().Equals(_indiaCountryCode))
            {
                return;
            }

            PublishDiscontinuationNotification();
            // The count is raised only after publishing, and only when every check above passed.
            _appSettings.Save(s => s.IndiaDiscontinuationInAppNotificationShownCount++);
        }

        private void PublishDiscontinuationNotification()
        {
            var learnMoreAction = new InAppNotificationAction(
                Translations.IndiaServerDiscontinuationMiniNotificationCTA,
                Translations.IndiaServerDiscontinuationMaxiNotificationCTA,
                String.Empty,
                ConstResources.IndiaServerDiscontinuationBlogPostURL,
                InAppNotificationActionType.OpenAppLink);

            var appNotification = new AppNotification
            {
                Title = Translations.IndiaServerDiscontinuationMiniNotificationHeader,
                Headline = Translations.IndiaServerDiscontinuationMaxiNotificationHeader,
                Body = Translations.IndiaServerDiscontinuationMiniNotificationBody,
                MainBodyText = Translations.IndiaServerDiscontinuationMaxiNotificationBody,
                Icon = "\\..\\Resources\\Assets\\Images\\india-server-discontinuation-notification-icon.png",
                Image = "\\..\\Resources\\Assets\\Images\\india-server-discontinuation-notification-large.png",
                Expiry = DateTime.UtcNow.AddDays(3),
                Dismissible = false,
                Actions = new[]
                {
                    learnMoreAction,
                }
            };
            var notification = new InAppNotificationData
            {
                Created = DateTime.UtcNow,
                Id = Guid.NewGuid(),
                MessageId = Guid.NewGuid().ToString(),
                State = InAppNotificationState.Unread,
                Type = InAppNotificationType.Notification,
                AppNotification = appNotification
            };
            _inAppNotificationService.AddNotification(notification);
        }
    }
}
