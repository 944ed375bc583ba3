/*
 * Starts and stops the local threat protection service and its URL protection client, and tracks
 * the outcome in IsRunning. IdempotentStart makes sure the service process runs and polls the URL
 * client until it reports ready or a time limit passes. It then sends the settings and user token
 * and starts URL protection and categories. IdempotentStop disables the proxy and stops the
 * service. Both methods notify the UI and raise a resubscribe event when they change state. Token
 * updates are forwarded only while IsRunning is true.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Settings.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection.MalwareDetection;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Settings;
using Microsoft.Extensions.Options;
using Polly;
using Polly.Fallback;
using Polly.Retry;
using Polly.Timeout;
using Polly.Wrap;

namespace LorbeRel.Application.Core.Services.ThreatProtection
{
    public class ThreatProtectionService : IThreatProtectionService
    {
        private readonly ILog _log = LogProvider.GetLogger("ThreatProtection");
        /// <summary>
        /// Readonly and cancelled in IdempotentStop, so after the first stop it remains cancelled
        /// for the life of this instance.
        /// </summary>
        private readonly CancellationTokenSource _fileProtectionNotificationsSubscription = new CancellationTokenSource();
        private readonly IUrlProtectionService _urlProtectionClient;
        private readonly IFileProtectionClient _fileProtectionClient;
        private readonly IThreatProtectionServiceRunner _threatProtectionServiceRunner;
        private readonly IThreatProtectionSettingsClient _threatProtectionSettingsClient;
        private readonly IThreatProtectionSettingsProvider _settingsProvider;
        private readonly IUserTokenProvider _userTokenProvider;
        /// <summary>
        /// Lazy, so the policy is built, and the options are read, on the first readiness check.
        /// </summary>
        private readonly Lazy<AsyncPolicyWrap<bool>> _policy;
        private readonly IThreatProtectionProxyManager _threatProtectionProxyManager;
        private readonly IThreatProtectionCategoriesManager _threatProtectionCategoriesManager;
        private readonly ICrashReporting _crashReporting;
        private readonly IEventFacade _eventFacade;
        private readonly IMessagingBus _messagingBus;

        public ThreatProtectionService(
             IUrlProtectionService urlProtectionClient,
             IFileProtectionClient fileProtectionClient,
             IThreatProtectionServiceRunner threatProtectionServiceRunner,
             IThreatProtectionSettingsProvider settingsProvider,
             IUserTokenProvider userTokenProvider,
             IThreatProtectionSettingsClient threatProtectionSettingsClient,
             IEventFacade eventFacade,
             IThreatProtectionProxyManager threatProtectionProxyManager,
             ICrashReporting crashReporting,
             IThreatProtectionCategoriesManager threatProtectionCategoriesManager,
             IOptions<ThreatProtectionServiceOptions> threatProtectionServiceOptions,
            IMessagingBus messagingBus)
        {
            _urlProtectionClient = urlProtectionClient;
            _fileProtectionClient = fileProtectionClient;
            _threatProtectionServiceRunner = threatProtectionServiceRunner;
            _settingsProvider = settingsProvider;
            _userTokenProvider = userTokenProvider;
            _threatProtectionSettingsClient = threatProtectionSettingsClient;
            _threatProtectionProxyManager = threatProtectionProxyManager;
            _threatProtectionCategoriesManager = threatProtectionCategoriesManager;
            _crashReporting = crashReporting;
            _eventFacade = eventFacade;
            _messagingBus = messagingBus;

            // The token update is dropped while the service is not running; IdempotentStart sends
            // the current token itself.
            userTokenProvider.TokenUpdated += (object context, string value) =>
            {
                SetUserToken(value);
            };

            // The fallback is outermost, then the timeout, then the retry. The retry reruns the
            // check while it returns false, waiting RetryTimeout between tries, inside the
            // TotalTimeout policy. The TimeoutRejectedException that results is turned into false.
            // An exception thrown by the check is not handled by any layer and reaches
            // IdempotentStart's catch.
            _policy = new Lazy<AsyncPolicyWrap<bool>>(() =>
            {
                AsyncFallbackPolicy<bool> fallbackPolicy = Policy<bool>
                   .Handle<TimeoutRejectedException>()
                   .FallbackAsync(false);

                AsyncTimeoutPolicy timeoutPolicy = Policy.TimeoutAsync(threatProtectionServiceOptions.Value.TotalTimeout);

                AsyncRetryPolicy<bool> retryPolicy = Policy
                    .HandleResult<bool>(isServerReady => isServerReady == false)
                    .WaitAndRetryForeverAsync(_ => threatProtectionServiceOptions.Value.RetryTimeout);

                return fallbackPolicy
                    .WrapAsync(timeoutPolicy)
                    .WrapAsync(retryPolicy);
            });
        }

        public bool IsRunning { get; private set; } = false;

        public async Task<bool> IdempotentStart()
        {
            // Set only on a transition from stopped, so the resubscribe event follows such a start
            // attempt whether it succeeds or fails.
            bool resubscribeMqtt = false;
            try
            {
                if (IsRunning == false)
                {
                    // Not awaited; the UI message is published without holding up the start.
                    _eventFacade.PublishOnUIThreadAsync(new ThreatProtectionIsRunningStateIsChangingMessage());
                    resubscribeMqtt = true;
                }

                await EnsureServiceIsRunning();

                // False means the readiness check timed out, so the settings, token and URL start
                // are skipped.
                if (await IsServerReady() == false)
                {
                    IsRunning = false;
                    _log.Error("Cannot access Threat protection server");
                    return IsRunning;
                }

                // Settings and token are sent before URL protection starts.
                await _threatProtectionSettingsClient.SetThreatProtectionSettings(await _settingsProvider.Get());
                await _threatProtectionSettingsClient.UpdateToken(
                                                await _userTokenProvider.GetCurrentTokenAsync(
                                                false, default(CancellationToken)));

                _log.Debug("starting URL protection");
                await _urlProtectionClient.Start();

                await _threatProtectionCategoriesManager.InitiateCategories();

                // Both checks start before either is awaited, so they run at once. Their results
                // are only logged, and IsRunning becomes true regardless of them.
                var urlProtectionIsStarted = _urlProtectionClient.IsStarted();
                var fileProtectionIsStarted = _fileProtectionClient.IsStarted();
                IsRunning = true;
                _log.Debug($"URL protection started: [{await urlProtectionIsStarted}], File protection started: [{await fileProtectionIsStarted}]");
            }
            catch (Exception e)
            {
                // Any failure along the way leaves IsRunning false and is reported as
                // UnableToStartThreatProtectionException, which carries only the message.
                _log.ErrorException("Failed to turn ThreatProtection on", e);
                _crashReporting.SendException(new UnableToStartThreatProtectionException(e.Message));
                IsRunning = false;
            }

            if (resubscribeMqtt)
            {
                _messagingBus.RaiseEvent(new NotificationCenterResubscribeEvent());
            }

            return IsRunning;
        }

        public async Task IdempotentStop()
        {
            bool resubscribeMqtt = false;
            if (IsRunning == true)
            {
                _eventFacade.PublishOnUIThreadAsync(new ThreatProtectionIsRunningStateIsChangingMessage());
                resubscribeMqtt = true;
            }

            // IsRunning is cleared before the stop begins, so token updates arriving during
            // shutdown are no longer forwarded.
            _fileProtectionNotificationsSubscription?.Cancel();
            IsRunning = false;
            try
            {
                // A failure in Disable skips StopService; either failure is only logged, and
                // IsRunning stays false.
                await _threatProtectionProxyManager.Disable();

                await _threatProtectionServiceRunner.StopService();
            }
            catch (Exception e)
            {
                _log.ErrorException($"Unable to stop ThreatProtection service", e);
            }

            if (resubscribeMqtt)
            {
                _messagingBus.RaiseEvent(new NotificationCenterResubscribeEvent());
            }
        }

        private void SetUserToken(string token)
        {
            if (IsRunning == true)
            {
                // The returned task is not awaited, so a failed token update is not observed here.
                _threatProtectionSettingsClient.UpdateToken(token);
            }
        }

        private async Task EnsureServiceIsRunning()
        {
            // The service is started only when the runner reports it neither running nor pending.
            if (_threatProtectionServiceRunner.IsRunningOrPending() == false)
            {
                _log.Info("Trying to start dravirel-threatprotection-service");
                await _threatProtectionServiceRunner.StartService();
            }
        }

        private async Task<bool> IsServerReady()
        {
            var isServerReady = _policy.Value.ExecuteAsync(async () =>
            {
                var stopwatch = new Stopwatch();
                _log.Info("Trying to check if URL protection is initiated successfully");
                stopwatch.Start();

                bool isReady = await _urlProtectionClient.IsStarted();
                // Elapsed.Seconds is only the seconds part of the time, so 75 seconds logs as 15.
                // The line is logged even when the check returned false.
                _log.Debug($"URL protections is initiated successfully within [{stopwatch.Elapsed.Seconds}] sec.");
                stopwatch.Stop();

                return isReady;
            });

            return await isServerReady;
        }
    }
}
