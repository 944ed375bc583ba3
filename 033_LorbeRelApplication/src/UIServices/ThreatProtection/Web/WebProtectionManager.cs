/*
 * Runs the web-protection part of threat protection by starting and stopping three things
 * together: the web protection client, the backing service behind the state controller, and the
 * WFP rule. Each change is announced as a feature state. Start and Stop are the core paths. Pause,
 * Resume, Restart and the tray, API, connection-flow, sync, meshnet and timer handlers all route
 * through them with a caller origin, which decides whether the user's enabled setting is saved.
 * Only PublishFeatureStateMessages writes _state and _isStartPending, and it skips both while a
 * pause or resume is in progress. _isWaiting with _meshnetBlocking lets a meshnet change retry a
 * cancelled start, and _pendingRestart holds a restart until the service reports all channels
 * ready. A language-change callback is registered when the client starts and removed on stop and
 * on Dispose.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection.PageNavigation;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.ThreatProtection;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using LorbeRel.Core.Errors;
using LorbeRel.Shared;
using MediatR;
using System;

namespace LorbeRel.Application.UIServices.ThreatProtection.Web
{
    public class WebProtectionManager(
        IEventFacade eventFacade,
        IWebProtectionService webProtectionService,
        IThreatProtectionDemandResolver threatProtectionDemandResolver,
        IThreatProtectionWFPProxyManager threatProtectionWfpProxyManager,
        IAppSettingsManager appSettingsManager,
        IThreatProtectionInitiator tpStateController,
        IWebProtectionCategoriesManager webProtectionCategoriesManager,
        IThreatProtectionTimerService<WebProtectionPauseDurationChanged> threatProtectionTimer,
        IThreatProtectionFeatureManagerHelper threatProtectionFeatureManagerHelper,
        ICrashReporting crashReporting,
        ITranslationProvider translationProvider,
        ILoggerFactory loggerFactory)
        : IWebProtectionManager,
            IOnServiceStatusChange,
            IDisposable,
            IUiEventHandler<TrayToggleWebProtection>,
            IEventHandler<ThreatProtectionSyncFeatureStates>,
            IEventHandler<WebProtectionEnableFromApi>,
            IEventHandler<WebProtectionDisableFromApi>,
            IEventHandler<WebProtectionDisableFromConnectionFlow>,
            IUiEventHandler<WebProtectionPauseDurationChanged>,
            IUiEventHandler<MeshnetStateChanged>
    {
        private readonly ILogger _log = loggerFactory.CreateLogger("ThreatProtection");
        private readonly IEventFacade _eventFacade = eventFacade;
        private readonly IWebProtectionService _webProtectionService = webProtectionService;
        private readonly IThreatProtectionDemandResolver _threatProtectionDemandResolver = threatProtectionDemandResolver;
        private readonly IThreatProtectionInitiator _tpStateController = tpStateController;
        private readonly IThreatProtectionWFPProxyManager _threatProtectionWFPProxyManager = threatProtectionWfpProxyManager;
        private readonly IAppSettingsManager _appSettingsManager = appSettingsManager;
        private readonly IWebProtectionCategoriesManager _webProtectionCategoriesManager = webProtectionCategoriesManager;
        private readonly IThreatProtectionTimerService<WebProtectionPauseDurationChanged> _threatProtectionTimer = threatProtectionTimer;
        private readonly IThreatProtectionFeatureManagerHelper _threatProtectionFeatureManagerHelper = threatProtectionFeatureManagerHelper;
        private readonly ICrashReporting _crashReporting = crashReporting;
        private readonly ITranslationProvider _translationProvider = translationProvider;

        /// <summary>
        /// True only while the last published state is Starting; it is recomputed on every publish
        /// that is not skipped for a pause.
        /// </summary>
        private bool _isStartPending;
        /// <summary>
        /// Last state published outside a pause or resume; it decides whether IsStarted reports
        /// Paused as started and whether sync may act.
        /// </summary>
        private ThreatProtectionFeatureState _state;
        /// <summary>
        /// Set when Start was cancelled because meshnet was binding, and cleared once a start gets
        /// past that check; the meshnet handler reads it to retry.
        /// </summary>
        private bool _isWaiting;
        /// <summary>
        /// Mirrors whether the latest MeshnetStateChanged reported Binded.
        /// </summary>
        private bool _meshnetBlocking;
        /// <summary>
        /// Set by SetPendingRestart and cleared only after OnServiceStatusChanged runs a restart on
        /// AllChannelsReady.
        /// </summary>
        private bool _pendingRestart;
        /// <summary>
        /// Paused counts as started even though the client is stopped, so Stop from Paused still
        /// cancels the timer and Start from Paused returns early.
        /// </summary>
        public async Task<bool> IsStarted() => _state == ThreatProtectionFeatureState.Paused
            || await _webProtectionService.IsStarted();

        public bool IsStartPending()
        {
            return _isStartPending;
        }

        /// <summary>
        /// Returns true when the feature ends up running or is already started or paused. A
        /// cancellation or failure returns false. With pauseInProgress, every state publish inside
        /// is skipped so Resume can announce the outcome itself.
        /// </summary>
        public async Task<bool> Start(
            bool demandsRequired,
            ThreatProtectionFeatureCallerOrigin caller,
            bool pauseInProgress = false)
        {
            try
            {
                // Checked before any state message, so an unsubscribed user sees no
                // Starting/Stopped flicker.
                if (await _threatProtectionFeatureManagerHelper.IsUserUnsubscribed(caller))
                {
                    await _threatProtectionFeatureManagerHelper.ShowTpUnsubscribedNotification(caller);
                    return false;
                }

                _log.LogInformation("ThreatProtection WebStart - STARTING, Called by: {caller}", caller);

                if (await IsStarted())
                {
                    // The WFP rule is enabled on this path as well, including when the feature is
                    // paused.
                    await EnableWFPRule();

                    if (_state == ThreatProtectionFeatureState.Paused)
                    {
                        return true;
                    }

                    await _webProtectionCategoriesManager.RefreshCategoriesAvailability();

                    await PublishFeatureStateMessages(ThreatProtectionFeatureState.Started, pauseInProgress);

                    _log.LogInformation("ThreatProtection WebStart - Was already started. Additional actions complete");

                    return true;
                }

                // Publishing Starting makes IsStartPending return true until the next state is
                // published.
                await PublishFeatureStateMessages(ThreatProtectionFeatureState.Starting, pauseInProgress);
                _log.LogInformation("ThreatProtection WebStart - Starting service");

                // When demandsRequired is true, the user must have accepted all demands before the
                // backing service is started.
                if (!await StartTPService(demandsRequired))
                {
                    _log.LogInformation("ThreatProtection WebStart - Starting service failed");
                    await PublishFeatureStateMessages(ThreatProtectionFeatureState.Stopped);
                    return false;
                }

                _log.LogInformation("ThreatProtection WebStart - Starting service complete");

                // This check comes after the service has started, so the service stays running;
                // _isWaiting lets the next non-Binded meshnet change call Start again with the
                // Meshnet origin.
                if (_meshnetBlocking)
                {
                    _log.LogInformation("ThreatProtection WebStart - Meshnet blocking, Start CANCELLED");
                    _isWaiting = true;
                    await PublishFeatureStateMessages(ThreatProtectionFeatureState.Stopped);
                    return false;
                }

                _isWaiting = false;

                // Read before the client starts, but saved only after the whole start sequence
                // succeeds.
                var currentLibmanglerVersion = await _webProtectionService.GetLibmanglerVersion();

                await EnableWFPRule();
                // Throws if the client fails to start; the catch below then tears the start down.
                await StartWebProtectionClient();

                await _eventFacade.Publish(new ThreatProtectionToggleReferrersCountTimer(true));
                await UpdateCategoriesOnWPStartup();

                // Clearing IsThreatProtectionTurnOffByConnection means later syncs treat the
                // feature as enabled only through the saved user preference.
                _appSettingsManager.Save(x =>
                {
                    x.IsThreatProtectionTurnOffByConnection = false;
                    x.WebProtectionDisabledByMeshnet = false;
                    x.LastUsedLibmanglerVersion = currentLibmanglerVersion;
                });

                // The preference is saved only for user-intent callers and never during a resume,
                // so a timer-driven resume leaves the user's choice untouched.
                if (_threatProtectionFeatureManagerHelper.IsCallerUserIntent(caller)
                    && (!pauseInProgress))
                {
                    _appSettingsManager.Save(x => { x.ThreatProtectionWebProtectionEnabled = true; });
                }

                await PublishFeatureStateMessages(ThreatProtectionFeatureState.Started, pauseInProgress);

                _log.LogInformation("ThreatProtection WebStart - Start COMPLETE");

                return true;
            }
            catch (Exception ex)
            {
                _log.LogError(ex, "ThreatProtection WebStart - Start FAILED. Stopping...");
                await Stop(ThreatProtectionFeatureCallerOrigin.Application, skipSync: false);
                // Stop returns early when the client never started, so the rule, the service and
                // the state are cleaned up here.
                if (_state == ThreatProtectionFeatureState.Starting)
                {
                    await _threatProtectionWFPProxyManager.DisableThreatProtectionWFPRule();
                    await _tpStateController.Stop();
                    await PublishFeatureStateMessages(ThreatProtectionFeatureState.Stopped);
                }
                return false;
            }
        }

        /// <summary>
        /// Returns true if the feature was already stopped or was stopped now, and false if an
        /// exception occurred. skipSync leaves the backing service running. pauseInProgress keeps
        /// the pause timer and suppresses state messages.
        /// </summary>
        public async Task<bool> Stop(
            ThreatProtectionFeatureCallerOrigin caller,
            bool pauseInProgress = false,
            bool skipSync = false)
        {
            try
            {
                _log.LogInformation("ThreatProtection WebStop - STOPPING, Called by: {caller}", caller);

                // Repeated calls are harmless: a stopped, non-paused feature returns true without
                // publishing anything.
                if (!await IsStarted())
                {
                    _log.LogInformation("ThreatProtection WebStop - ALREADY STOPPED, Called by: {caller}", caller);
                    return true;
                }

                await PublishFeatureStateMessages(ThreatProtectionFeatureState.Stopping, pauseInProgress);
                await _eventFacade.Publish(new ThreatProtectionToggleReferrersCountTimer(false));

                // An ordinary stop cancels any pause countdown; a pause keeps it, because Pause
                // starts the timer only after this returns.
                UpdatePauseTimer(pauseInProgress);

                // The client and its language callback are released before the WFP rule is
                // removed.
                await StopWebProtectionClient();
                await _threatProtectionWFPProxyManager.DisableThreatProtectionWFPRule();

                _log.LogInformation("ThreatProtection WebStop - Disabled WFP Rules");

                if (_threatProtectionFeatureManagerHelper.IsCallerUserIntent(caller)
                    && !pauseInProgress)
                {
                    _appSettingsManager.Save(x => { x.ThreatProtectionWebProtectionEnabled = false; });
                }

                if (!skipSync)
                {
                    _log.LogInformation("ThreatProtection WebStop - Stopping service");
                    await _tpStateController.Stop();
                    _log.LogInformation("ThreatProtection WebStop - Stopping service COMPLETE");
                }

                await PublishFeatureStateMessages(ThreatProtectionFeatureState.Stopped, pauseInProgress);

                _log.LogInformation("ThreatProtection WebStop - STOP COMPLETE");
                return true;
            }
            catch (Exception ex)
            {
                _log.LogError(ex, "ThreatProtection WebStop - Stop FAILED");
                // Any failure reports the feature as Started again, whatever step the stop
                // reached.
                await PublishFeatureStateMessages(ThreatProtectionFeatureState.Started);
                return false;
            }
        }

        /// <summary>
        /// Does nothing when the feature is stopped. From Paused, Stop cancels the timer and Start
        /// then runs the full start path, so the restart ends the pause with state Started.
        /// </summary>
        public async Task Restart(bool demandsRequired)
        {
            if (await IsStarted())
            {
                await Stop(ThreatProtectionFeatureCallerOrigin.ServiceRestart, skipSync: false);
                await Start(demandsRequired, ThreatProtectionFeatureCallerOrigin.ServiceRestart);
            }
        }

        /// <summary>
        /// Trace: Pausing is published, then Stop runs with its own messages suppressed; it stops
        /// the client, the rule and the service but saves no preference. On success the timer
        /// starts and Paused is published. If Stop fails, its catch publishes Started.
        /// </summary>
        public async Task Pause(TimeSpan duration)
        {
            await PublishFeatureStateMessages(ThreatProtectionFeatureState.Pausing);

            if (await Stop(ThreatProtectionFeatureCallerOrigin.Pause, pauseInProgress: true))
            {
                _threatProtectionTimer.Start(duration);
                await PublishFeatureStateMessages(ThreatProtectionFeatureState.Paused);
            }
        }

        /// <summary>
        /// Resuming replaces Paused first, so Start does not take the early Paused return and
        /// instead restarts the client; on success the timer is stopped and Started is published.
        /// </summary>
        public async Task Resume(ThreatProtectionFeatureCallerOrigin caller)
        {
            await PublishFeatureStateMessages(ThreatProtectionFeatureState.Resuming);

            if (await Start(false, caller, pauseInProgress: true))
            {
                _threatProtectionTimer.Stop();
                await PublishFeatureStateMessages(ThreatProtectionFeatureState.Started);
            }
        }

        public void SetPendingRestart()
        {
            _log.LogInformation("TP Restart (0) - Set as pending restart");
            _pendingRestart = true;
        }

        /// <summary>
        /// Runs only after SetPendingRestart has been called.
        /// </summary>
        public async Task OnServiceStatusChanged(ServiceStatusChangedArguments e,
            CancellationToken cancellationToken)
        {
            _log.LogInformation("TP Restart (1) - Service status changed");

            if (!_pendingRestart)
            {
                return;
            }

            _log.LogInformation("TP Restart (2) - Pending for restart");

            // The restart runs only on the AllChannelsReady status; any other status keeps
            // _pendingRestart set for the next change.
            if (e.Status == ServiceStatus.AllChannelsReady)
            {
                _log.LogInformation("TP Restart (3.1) - All channels ready, trying to restart");
                await Restart(false);
                // Cleared once Restart completes, whether or not the feature was running.
                _pendingRestart = false;
                _log.LogInformation("TP Restart (4) - TP restart finished");
                return;
            }

            _log.LogInformation("TP Restart (3.2) - Channels were not ready");
        }

        private async Task<bool> StartTPService(bool demandsRequired)
        {
            if (demandsRequired && !await _threatProtectionDemandResolver.UserAcceptedAllDemands())
            {
                return false;
            }

            return await _tpStateController.Start();
        }

        /// <summary>
        /// If the client is already running, neither the language nor the callback is set again.
        /// </summary>
        private async Task StartWebProtectionClient()
        {
            if (await _webProtectionService.IsStarted())
            {
                _log.LogInformation("ThreatProtection WebStart - Client already running");
                return;
            }

            _log.LogInformation("ThreatProtection WebStart - Starting client");

            if (!await _webProtectionService.Start())
            {
                _log.LogInformation("ThreatProtection WebStart - Starting client failed");
                // Propagates to Start's catch, which stops and cleans up.
                throw new ThreatProtectionStartFailedToInitiateWebProtection("Failed to start Web protection client");
            }

            await SetLanguage();
            // Registered only after a successful client start; StopWebProtectionClient and Dispose
            // remove it.
            _translationProvider.ExecuteOnLanguageChanged(SetLanguageFromEvent);

            _log.LogInformation("ThreatProtection WebStart - Starting client complete");
        }

        private async Task StopWebProtectionClient()
        {
            var isRunning = await _webProtectionService.IsStarted();

            if (isRunning)
            {
                _log.LogInformation("ThreatProtection WebStop - Stop client");
                // Unsubscribed before the stop so a language change cannot reach a client that is
                // shutting down.
                _translationProvider.StopExecutingOnLanguageChanged(SetLanguageFromEvent);
                await _webProtectionService.Stop();

                // Queried again only so the log shows whether the stop took effect.
                isRunning = await _webProtectionService.IsStarted();
                _log.LogInformation("ThreatProtection WebStop - Stop client complete. isRunning: {isRunning}", isRunning);
            }
            else
            {
                _log.LogInformation("ThreatProtection WebStop - Client was not running");
            }
        }

        /// <summary>
        /// Brings the running feature in line with saved settings, unless a transition is already
        /// under way. Example: preference off but turned off by connection gives featureEnabled
        /// true, so Start runs and then clears the connection flag. Paused is left alone so a pause
        /// survives a sync. The state controller is started after Start whatever Start returned.
        /// </summary>
        public async Task Handle(ThreatProtectionSyncFeatureStates message, CancellationToken token)
        {
            if (IsPendingState())
            {
                return;
            }

            var appSettings = _appSettingsManager.Get();
            var featureEnabled = appSettings.ThreatProtectionWebProtectionEnabled
                                   || appSettings.IsThreatProtectionTurnOffByConnection;

            if (!featureEnabled && await _webProtectionService.IsStarted())
            {
                await Stop(message.Caller);
            }
            else if (featureEnabled && _state != ThreatProtectionFeatureState.Paused)
            {
                await Start(true, message.Caller);
                await _tpStateController.Start();
            }
        }

        /// <summary>
        /// A paused feature counts as started here, so the tray stops it rather than resuming it.
        /// </summary>
        public async Task Handle(TrayToggleWebProtection message, CancellationToken cancellationToken)
        {
            if (!await IsStarted())
            {
                await Start(true, ThreatProtectionFeatureCallerOrigin.Tray);
                return;
            }

            await Stop(ThreatProtectionFeatureCallerOrigin.Tray);
        }

        public async Task Handle(
            WebProtectionEnableFromApi notification,
            CancellationToken cancellationToken)
        {
            await Start(true, ThreatProtectionFeatureCallerOrigin.Api);
        }

        /// <summary>
        /// Positive durations are countdown updates and are ignored; a duration of zero or less
        /// resumes with the Timer origin.
        /// </summary>
        public async Task Handle(WebProtectionPauseDurationChanged notification, CancellationToken cancellationToken)
        {
            if (notification.Duration.TotalSeconds > 0)
            {
                return;
            }

            await Resume(ThreatProtectionFeatureCallerOrigin.Timer);
        }

        public async Task Handle(
            WebProtectionDisableFromApi notification,
            CancellationToken cancellationToken)
        {
            await Stop(ThreatProtectionFeatureCallerOrigin.Api);
        }

        /// <summary>
        /// The flag is saved before stopping, so a later sync treats the feature as enabled and
        /// starts it again; Start clears the flag on success.
        /// </summary>
        public async Task Handle(
            WebProtectionDisableFromConnectionFlow notification,
            CancellationToken cancellationToken)
        {
            _appSettingsManager.Save(x => { x.IsThreatProtectionTurnOffByConnection = true; });
            await Stop(ThreatProtectionFeatureCallerOrigin.Api);
        }

        /// <summary>
        /// Every change other than Binded clears the block. A start cancelled while binding is
        /// retried then with demands required.
        /// </summary>
        public async Task Handle(MeshnetStateChanged message, CancellationToken cancellationToken)
        {
            _meshnetBlocking = message.State == MeshnetState.Binded;

            if (_isWaiting && !_meshnetBlocking)
            {
                await Start(true, ThreatProtectionFeatureCallerOrigin.Meshnet);
            }
        }

        public async Task<ThreatCategory[]> GetCategories()
        {
            return await _webProtectionCategoriesManager.GetCategories();
        }

        /// <summary>
        /// Turning off the last enabled category stops the whole feature with the UIIntentCategory
        /// origin; enabling a category never starts it.
        /// </summary>
        public async Task ToggleCategory(int categoryId, bool enabled)
        {
            await _webProtectionCategoriesManager.ToggleCategory(categoryId, enabled);

            if (!enabled && !await _webProtectionCategoriesManager.AreAnyCategoriesEnabled())
            {
                await Stop(ThreatProtectionFeatureCallerOrigin.UIIntentCategory);
            }
        }

        public async Task TurnOnCategories()
        {
            await _webProtectionCategoriesManager.TurnOnCategories();
        }

        public async Task<bool> AreAllCategoriesEnabled(bool useIgnoreList = false)
        {
            return await _webProtectionCategoriesManager.AreAllCategoriesEnabled(useIgnoreList);
        }

        /// <summary>
        /// Ensures a freshly started feature never runs with no categories enabled.
        /// </summary>
        private async Task UpdateCategoriesOnWPStartup()
        {
            if (!await _webProtectionCategoriesManager.AreAnyCategoriesEnabled())
            {
                await TurnOnCategories();
            }
        }

        /// <summary>
        /// With pauseInProgress nothing is stored or sent, so _state keeps the Pausing or Resuming
        /// value set by the caller. Otherwise the state is stored and published twice: once on the
        /// UI thread and once as a regular event.
        /// </summary>
        private async Task PublishFeatureStateMessages(
            ThreatProtectionFeatureState state,
            bool pauseInProgress = false)
        {
            if (pauseInProgress)
            {
                return;
            }

            _state = state;

            _isStartPending = state == ThreatProtectionFeatureState.Starting;

            await _eventFacade.PublishOnUIThreadAsync(new WebProtectionRunningStateChanged
            {
                State = state
            });
            await _eventFacade.Publish(new WebProtectionStateChanged
            {
                State = state
            });
        }

        private void UpdatePauseTimer(bool pauseInProgress)
        {
            if (!pauseInProgress)
            {
                _threatProtectionTimer.Stop();
            }
        }

        /// <summary>
        /// Failures here are logged and sent to crash reporting but never thrown, so Start
        /// continues without the rule.
        /// </summary>
        private async Task EnableWFPRule()
        {
            if (!await _threatProtectionWFPProxyManager.IsServiceRunning())
            {
                _crashReporting.SendException(new SetThreatProtectionWFPRuleFailedException("ThreatProtection WFP - LorbeRel service is not running.")).SafeIgnore();
                _log.LogWarning("ThreatProtection WFP - LorbeRel service is not running");
                return;
            }

            if (await _threatProtectionWFPProxyManager.EnableThreatProtectionWFPRule())
            {
                _log.LogInformation("ThreatProtection WFP - Rule enabled on WebProtection start");
            }
            else
            {
                _log.LogWarning("ThreatProtection WFP - Failed to enable rule on WebProtection start");
                _crashReporting.SendException(new SetThreatProtectionWFPRuleFailedException("Failed to enable TP WFP rule.")).SafeIgnore();
            }
        }

        private bool IsPendingState()
        {
            return _threatProtectionFeatureManagerHelper.IsPendingState(_state);
        }

        /// <summary>
        /// Called on each language change while the client is running; it forwards to SetLanguage.
        /// </summary>
        private async void SetLanguageFromEvent(object sender, EventArgs e)
        {
            await SetLanguage();
        }

        /// <summary>
        /// Pushes the culture from the current app settings to the client; if the client is not
        /// started, it only logs a warning.
        /// </summary>
        private async Task SetLanguage()
        {
            if (await _webProtectionService.IsStarted())
            {
                await _webProtectionService.SetLanguage(_appSettingsManager.Get().LocalizationCulture);
            }
            else
            {
                _log.LogWarning("Can not set WebProtection language - service is not started.");
            }
        }

        /// <summary>
        /// Removes the language callback so the translation provider no longer calls into this
        /// instance.
        /// </summary>
        public void Dispose()
        {
            _translationProvider.StopExecutingOnLanguageChanged(SetLanguageFromEvent);
        }
    }
}
