/*
 * Moves the threat protection feature through its lifecycle states and tells the rest of the app
 * about each change. IdempotentStart moves an Inactive feature to StartInitiated and warms up the
 * service. It then sends settings, the user token, categories and memory monitoring in that order,
 * ending Active, or Inactive on any failure. IdempotentStop moves an Active feature to
 * StopInitiated, stops the service and always ends Inactive with the WFP rule disabled. Both
 * publish state messages in finally, plus a NotificationCenterResubscribed event when they started
 * from a steady state. Token updates are forwarded only while Active, and the log helpers also
 * fill a queue of recent entries.
 */
using MediatR;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Logging;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;
using System;
using System.Threading;
using System.Threading.Tasks;
using TaskExtensions = LorbeRel.Shared.TaskExtensions;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Application.Core.Services.ThreatProtection
{
    public class ThreatProtectionFeature : IThreatProtectionFeature
    {
        private readonly IThreatProtectionServiceRunner _threatProtectionServiceRunner;
        private readonly IThreatProtectionWarmUpController _tpWarmUpController;
        private readonly ILoggerQueue _threatProtectionLastLogEntries;
        private readonly IThreatProtectionSettingsClient _threatProtectionSettingsClient;
        private readonly IThreatProtectionSettingsProvider _settingsProvider;
        private readonly IUserTokenProvider _userTokenProvider;
        private readonly IThreatProtectionCategoriesManager _threatProtectionCategoriesManager;
        private readonly IUtilitiesClient _utilitiesClient;
        private readonly ICrashReporting _crashReporting;
        private readonly IEventFacade _eventFacade;
        private readonly IThreatProtectionWFPProxyManager _threatProtectionWFPProxyManager;
        /// <summary>
        /// Written only by the start and stop methods. Inactive and Active are the steady states
        /// from which those methods begin a transition.
        /// </summary>
        public ThreatProtectionState State { get; private set; }

        private readonly ILog _log = LogProvider.GetLogger("ThreatProtection");
        private readonly ILog _perfLogger = LogProvider.GetLogger("tpPerfLogger");

        private readonly CancellationTokenSource _fileProtectionNotificationsSubscription = new CancellationTokenSource();

        public ThreatProtectionFeature(
            IThreatProtectionServiceRunner threatProtectionServiceRunner,
            IThreatProtectionSettingsProvider settingsProvider,
            IUserTokenProvider userTokenProvider,
            IThreatProtectionSettingsClient threatProtectionSettingsClient,
            IEventFacade eventFacade, 
            IUtilitiesClient utilitiesClient, 
            ICrashReporting crashReporting, 
            IThreatProtectionCategoriesManager threatProtectionCategoriesManager,
            IThreatProtectionWarmUpController tpWarmUpController, 
            ILoggerQueue threatProtectionLastLogEntries, 
            IThreatProtectionWFPProxyManager threatProtectionWfpProxyManager)
        {
            _threatProtectionServiceRunner = threatProtectionServiceRunner;
            _settingsProvider = settingsProvider;
            _userTokenProvider = userTokenProvider;
            _threatProtectionSettingsClient = threatProtectionSettingsClient;
            _threatProtectionCategoriesManager = threatProtectionCategoriesManager;
            _utilitiesClient = utilitiesClient;
            _crashReporting = crashReporting;
            _eventFacade = eventFacade;
            _tpWarmUpController = tpWarmUpController;
            _threatProtectionLastLogEntries = threatProtectionLastLogEntries;
            _threatProtectionWFPProxyManager = threatProtectionWfpProxyManager;

            // The handler stays attached for the object's lifetime. Tokens that arrive while not
            // Active are dropped; IdempotentStart sends the current token itself.
            userTokenProvider.TokenUpdated += (context, value) =>
            {
                SetUserToken(value);
            };
        }

        /// <summary>
        /// Writes to the perf log and adds a copy, prefixed with its level, to the recent-entries
        /// queue.
        /// </summary>
        private void LogDebug(string message)
        {
            _perfLogger.Debug(message);
            _threatProtectionLastLogEntries.Enqueue($"Debug: '{message}'.");
        }

        /// <summary>
        /// The queue gets only the exception type and message, not the stack trace; the full
        /// exception goes to the error log.
        /// </summary>
        private void LogError(string message, Exception ex = null)
        {
            if(ex != null)
            {
                _log.Error(message, ex);
                _threatProtectionLastLogEntries.Enqueue($"Error: '{message}'. Details: {ex.GetType().FullName} '{ex.Message}'.");
            }
            else
            {
                _log.Error(message);
                _threatProtectionLastLogEntries.Enqueue($"Error: '{message}'.");
            }
        }

        #region IThreatProtectionFeature Implementation
        /// <summary>
        /// Runs the whole setup even when already Active, so calling it again re-applies settings,
        /// token and categories. Only a start from Inactive shows StartInitiated and triggers
        /// resubscription.
        /// </summary>
        public async Task<bool> IdempotentStart()
        {
            LogDebug("====Starting TP...=====");
            bool resubscribeMqtt = false;
            // Used by PublishFeatureStateMessages to decide whether the state really changed. For
            // example, Inactive to Active publishes ThreatProtectionStateChanged, but Active to
            // Active does not.
            var initialState = State;
            try
            {
                if (State == ThreatProtectionState.Inactive)
                {
                    State = ThreatProtectionState.StartInitiated;
                    _eventFacade.PublishOnUIThreadAsync(new ThreatProtectionStateChangedMessage { State = State });
                    resubscribeMqtt = true;
                }

                var isServiceReady = await _tpWarmUpController.WarmUp();

                LogDebug($"IsServiceReady: [{isServiceReady}]");
                // A failed warm-up returns early without a crash report; finally still publishes
                // the state.
                if (!isServiceReady)
                {
                    State = ThreatProtectionState.Inactive;
                    LogError($"Cannot access Threat protection server");
                    return false;
                }
                LogDebug("Setting TP settings");
                await _threatProtectionSettingsClient.SetThreatProtectionSettings(await _settingsProvider.Get());

                LogDebug($"updating token");
                await _threatProtectionSettingsClient.UpdateToken(await _userTokenProvider.GetCurrentTokenAsync(false));

                LogDebug($"Initializing threat categories");
                await _threatProtectionCategoriesManager.InitiateCategories();

                LogDebug($"Monitor TP Service RAM allocation");
                await _utilitiesClient.MonitorProcessMemoryAllocation();

                State = ThreatProtectionState.Active;
            }
            catch (Exception e)
            {
                // Any exception during setup, including a failed URL protection start inside
                // InitiateCategories, is logged, reported and leaves the feature Inactive.
                LogError($"Failed to turn ThreatProtection on", e);
                _crashReporting.SendException(new UnableToStartThreatProtectionException(e.Message, e));
                State = ThreatProtectionState.Inactive;
            }
            finally
            {
                PublishFeatureStateMessages(initialState);
            }

            // Runs after finally, and only when the call began from Inactive. The returned task is
            // passed to SafeIgnore instead of being awaited.
            if (resubscribeMqtt)
            {
                _eventFacade.Publish(new NotificationCenterResubscribed()).SafeIgnore();
            }

            LogDebug($"=====Returning service state - [{State}]=====");
            return State == ThreatProtectionState.Active;
        }

        /// <summary>
        /// Unlike start, stop always ends Inactive, even when stopping the service throws.
        /// </summary>
        public async Task IdempotentStop()
        {
            bool resubscribeMqtt = false;
            var initialState = State;
            if (State == ThreatProtectionState.Active)
            {
                State = ThreatProtectionState.StopInitiated;
                _eventFacade.PublishOnUIThreadAsync(new ThreatProtectionStateChangedMessage { State = State });
                resubscribeMqtt = true;
            }

            // Cancels this class's own token source, which is separate from the one the categories
            // manager uses for its scanner connection.
            _fileProtectionNotificationsSubscription?.Cancel();

            try
            {
                await _threatProtectionServiceRunner.StopService();
            }
            catch (Exception e)
            {
                _log.Error("Unable to stop ThreatProtection service", e);
            }
            finally
            {
                // Set in finally so a failed StopService still ends Inactive. The WFP rule is
                // disabled after the state messages are sent.
                State = ThreatProtectionState.Inactive;
                PublishFeatureStateMessages(initialState);
                await _threatProtectionWFPProxyManager.DisableThreatProtectionWFPRule();
            }

            if (resubscribeMqtt)
            {
                _eventFacade.Publish(new NotificationCenterResubscribed()).SafeIgnore();
            }
        }

        #endregion
        private void SetUserToken(string token)
        {
            if (State == ThreatProtectionState.Active)
            {
                _threatProtectionSettingsClient.UpdateToken(token);
            }
        }

        /// <summary>
        /// Always sends the UI state message. The app-wide ThreatProtectionStateChanged event is
        /// published only when State differs from initialState.
        /// </summary>
        private async Task PublishFeatureStateMessages(ThreatProtectionState initialState)
        {
            await _eventFacade.PublishOnUIThreadAsync(new ThreatProtectionStateChangedMessage { State = State });

            if (State != initialState)
            {
                await _eventFacade.Publish(new LorbeRel.Core.Models.Notifications.ThreatProtection.ThreatProtectionStateChanged());
            }
        }
    }
}
