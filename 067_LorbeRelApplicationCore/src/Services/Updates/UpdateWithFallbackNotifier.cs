/*
 * Decides whether update events from the widget or from the updater service reach the UI, and
 * publishes the matching message on the UI thread when they do. Each method that publishes goes
 * through ShouldNotify first; RebootRequested only logs, and the two service methods only flip a
 * flag. Widget events pass when the updater service is marked as not responding or is disabled by
 * feature config. Updater-service events pass only when the service is enabled and background
 * update is off. The not-responding flag is static, so every instance shares it.
 */
using System;
using System.Threading.Tasks;
using Liberation.Configuration;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Interfaces.Updates.Models;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Services.Updates
{
    [Obsolete("Only here to provide fallback in case updater service is not functioning or disabled")]
    public class UpdateWithFallbackNotifier : IAppUpdateNotifier, IUpdateServiceStatusNotifier
    {
        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();
        private static readonly object _lock = new object();

        /// <summary>
        /// Static and shared by every instance; the setter takes the lock, but the getter reads
        /// without it.
        /// </summary>
        private static bool _updaterServiceNotResponding;
        private static bool UpdaterServiceNotResponding
        {
            get => _updaterServiceNotResponding;
            set
            {
                lock (_lock) _updaterServiceNotResponding = value;
            }
        }

        private readonly IEventFacade _eventFacade;
        private readonly IFeatureConfigFacade _featureConfigFacade;
        private readonly IInAppNotificationService _inAppNotificationService;
        private readonly IAppSettingsManager _settingsManager;

        public UpdateWithFallbackNotifier(
            IEventFacade eventFacade,
            IFeatureConfigFacade featureConfigFacade,
            IInAppNotificationService inAppNotificationService,
            IAppSettingsManager settingsManager)
        {
            _eventFacade = eventFacade;
            _featureConfigFacade = featureConfigFacade;
            _inAppNotificationService = inAppNotificationService;
            _settingsManager = settingsManager;
        }

        /// <summary>
        /// When ShouldNotify returns false, nothing is logged or published.
        /// </summary>
        public async Task NoUpdatesFound(UpdateNotificationSource source)
        {
            if (await ShouldNotify(source))
            {
                _logger.Info("Update check. No update found! Source: {Source}", source);
                await _eventFacade.PublishOnUIThreadAsync(new FoundNoUpdateMessage());
            }
        }

        /// <summary>
        /// Returns true only when the found-update message was published, so callers can tell
        /// whether the UI was told.
        /// </summary>
        public async Task<bool> UpdateFound(UpdateNotificationSource source, string title, string description, string path)
        {
            if (await ShouldNotify(source))
            {
                _logger.Info("Update check. Update found! Source: {Source}", source);
                await _eventFacade.PublishOnUIThreadAsync(new UpdateFoundMessage(title, description, path));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only logs; there is no ShouldNotify check and nothing is published.
        /// </summary>
        public void RebootRequested(UpdateNotificationSource source)
        {
            _logger.Info("Update check. Update requested system reboot! Source: {Source}", source);
        }

        public async Task AppShutdownRequested(UpdateNotificationSource source, string path)
        {
            if (await ShouldNotify(source))
            {
                _logger.Info("Update check. Update requested app shutdown!Source: {Source}", source);
                await _eventFacade.PublishOnUIThreadAsync(new MandatoryUpdateRestartMessage(path));
            }
        }

        public async Task UpdateCanceled(UpdateNotificationSource source)
        {
            if (await ShouldNotify(source))
            {
                _logger.Info("Update check. Update cancelled. Source: {Source}", source);
                await _eventFacade.PublishOnUIThreadAsync(new UpdateLaterMessage(source));
            }
        }

        public async Task UpdateInstalled(UpdateNotificationSource source)
        {
            if (await ShouldNotify(source))
            {
                _logger.Info("Update check. Update was installed! Source: {Source}", source);
                await _eventFacade.PublishOnUIThreadAsync(new UpdateInstalledMessage());
                // The in-app restart notification is added after the UI message has been published
                // and only when notifying.
                _inAppNotificationService.AddRestartToUpdateNotification();
            }
        }

        public async Task UpdateDownloaded(UpdateNotificationSource source, string title, string description, string path, string version)
        {
            if (await ShouldNotify(source))
            {
                // The version is saved only for sources that pass ShouldNotify, before the
                // downloaded message is published.
                _settingsManager.Save(s => s.LatestDownloadedUpdateVersion = version);

                await _eventFacade.PublishOnUIThreadAsync(new UpdateDownloadedMessage(title, description, path, source));
            }
        }

        public void ServiceNotResponding()
        {
            UpdaterServiceNotResponding = true;
        }

        public void ServiceResponded()
        {
            UpdaterServiceNotResponding = false;
        }

        private async Task<bool> ShouldNotify(UpdateNotificationSource source)
        {
            switch (source)
            {
                case UpdateNotificationSource.Widget:
                    return await ShouldNotifyFromSandbox();
                case UpdateNotificationSource.UpdaterService:
                    return await ShouldNotifyFromUpdaterService();
                default:
                    // Any source other than the two listed throws, and the exception reaches the
                    // caller of whichever notifying method was used.
                    throw new ArgumentOutOfRangeException(nameof(source), source, null);
            }
        }

        private async Task<bool> ShouldNotifyFromUpdaterService()
        {
            // Both flags are read on every call; for example, service enabled and background
            // update enabled gives false, so updater-service events are dropped.
            var updaterServiceEnabled = await _featureConfigFacade.IsUpdaterServiceEnabled();
            var usingFallback = await _featureConfigFacade.IsBackgroundUpdateEnabled();

            return updaterServiceEnabled && !usingFallback;
        }

        private async Task<bool> ShouldNotifyFromSandbox()
        {
            // The || short-circuits: when the service is not responding, feature config is not
            // queried and the result is true; otherwise the result is true only if the service is
            // disabled.
            return UpdaterServiceNotResponding || !await _featureConfigFacade.IsUpdaterServiceEnabled();
        }
    }
}
