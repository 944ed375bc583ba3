/*
 * Scores the breach scanner subscription and lets callers switch it on or off. Availability needs
 * both the feature config flag and the scanner manager, and the manager is asked only when the
 * flag is on. Whether the feature is enabled is cached in _currentStatus. GetStatus fills it from
 * the manager, BreachScannerStateChanged sets it directly, and a user change refreshes it. Every
 * path that changes the subscription or learns a new state publishes FeatureScoreChanged so the
 * total score is recomputed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.BreachScanner;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Models.Notifications.BreachScanner;
using LorbeRel.Core.Messages.BreachScanner;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Shared;

namespace LorbeRel.Application.Services.SecurityScore
{
    public class DarkWebMonitorSecurityFeature : IDarkWebMonitorSecurityFeature, BrareVan.Communication.InProcess.IEventHandler<BreachScannerStateChanged>, BrareVan.Communication.InProcess.IEventHandler<BreachScannerUserChanged>
    {
        private readonly IBreachScannerManager _breachScannerManager;
        private readonly IEventFacade _eventFacade;
        private readonly IFeatureConfigFacade _featureConfig;
        private readonly ICrashReporting _crashReporting;
        /// <summary>
        /// This is null until a status has been learned, and IsEnabled queries the manager only
        /// while it is null.
        /// </summary>
        private bool? _currentStatus;

        public DarkWebMonitorSecurityFeature(IBreachScannerManager breachScannerManager, IEventFacade eventFacade,
            IFeatureConfigFacade featureConfig, ICrashReporting crashReporting)
        {
            _breachScannerManager = breachScannerManager;
            _eventFacade = eventFacade;
            _featureConfig = featureConfig;
            _crashReporting = crashReporting;
        }

        public int Weight => 2;

        public async Task<bool> IsAvailable()
        {
            bool result = await _featureConfig.IsBreachScannerEnabled();

            if (result)
            {
                result = await _breachScannerManager.IsAvailable();
            }

            return result;
        }

        public async Task<bool> IsEnabled()
        {
            return _currentStatus ?? await GetStatus();
        }

        public async Task<bool> GetStatus()
        {
            // The manager query gets three seconds. If it throws, for example once this token
            // cancels, the exception is reported and the cached value stays as it was.
            var timeoutCts = new CancellationTokenSource(TimeSpan.FromSeconds(3));
            try
            {
                var status = await _breachScannerManager.IsEnabled(timeoutCts.Token);
                // A null answer leaves the cache unchanged, so it stays null if nothing was known
                // yet.
                if (status != null) _currentStatus = (bool)status;
            }
            catch (Exception e)
            {
                _crashReporting.SendException(e);
            }

            // With nothing cached this returns false, and the next IsEnabled call queries the
            // manager again.
            return _currentStatus.GetValueOrDefault();
        }

        public async Task EnableDarkWebMonitor()
        {
            await _breachScannerManager.ChangeSubscriptionState(true);
            _eventFacade.Publish(new FeatureScoreChanged()).SafeIgnore();
        }

        public async Task ToggleFeatureStatus(bool enable)
        {
            await _breachScannerManager.ChangeSubscriptionState(enable);
            _eventFacade.Publish(new FeatureScoreChanged()).SafeIgnore();
        }

        public async Task Handle(BreachScannerStateChanged message, CancellationToken token)
        {
            _currentStatus = message.Enabled;

            await _eventFacade.Publish(new FeatureScoreChanged());
            await _eventFacade.PublishOnUIThreadAsync(new BreachScannerFeatureStateChanged(message.Enabled));
        }

        public async Task Handle(BreachScannerUserChanged message, CancellationToken token)
        {
            // This re-queries instead of keeping the cached value for the new user. The UI then
            // receives whatever is cached afterwards, or false if nothing is.
            await GetStatus();
            await _eventFacade.PublishOnUIThreadAsync(
                new BreachScannerFeatureStateChanged(_currentStatus.GetValueOrDefault()));
        }
    }
}
