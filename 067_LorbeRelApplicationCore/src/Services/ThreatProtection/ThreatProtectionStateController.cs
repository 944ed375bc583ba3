/*
 * Starts, stops and synchronizes the threat protection feature against the saved enabled setting,
 * an availability check and the user's acceptance of start demands. Start and Stop both hold one
 * static semaphore, so only one start or stop runs at a time. Synchronize skips its run instead of
 * waiting when that semaphore is taken or the user is still accepting demands. It then calls Start
 * with the demand result or Stop(false), so it never clears the saved flag itself. Availability is
 * cached in a field and each change is published as events.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Messages.Application;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Core.Models.Resiliency;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Infrastructure.Vpn;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using Polly;

namespace LorbeRel.Application.Core.Services.ThreatProtection
{
    public class ThreatProtectionStateController : IThreatProtectionInitiator, IThreatProtectionStateSynchronizer
    {
        /// <summary>
        /// Static, so the one-at-a-time rule covers every instance of this controller, not just
        /// one.
        /// </summary>
        private static readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1, 1);

        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IThreatProtectionDemandResolver _threatProtectionDemandResolver;
        private readonly IThreatProtectionFeature _threatProtectionFeature;
        private readonly IEventFacade _eventFacade;
        private readonly IThreatProtectionAvailabilityCheck _availabilityChecker;
        private readonly IServiceController _serviceController;
        private readonly ILog _log;
        private readonly ICrashReporting _crashReporting;
        /// <summary>
        /// Null until the first Synchronize; after that it holds the last availability seen, so
        /// events fire on the first check and on changes only.
        /// </summary>
        private bool? _threatProtectionAvailableCache;

        public ThreatProtectionState FeatureState => _threatProtectionFeature.State;

        public ThreatProtectionStateController(
            IThreatProtectionDemandResolver threatProtectionDemandResolver,
            IAppSettingsManager appSettingsManager,
            IThreatProtectionFeature threatProtection,
            IThreatProtectionAvailabilityCheck availabilityChecker,
            IServiceController serviceController,
            IEventFacade eventFacade,
            ICrashReporting crashReporting)
        {
            _threatProtectionDemandResolver = threatProtectionDemandResolver;
            _threatProtectionFeature = threatProtection;
            _appSettingsManager = appSettingsManager;
            _availabilityChecker = availabilityChecker;
            _serviceController = serviceController;
            _eventFacade = eventFacade;
            _eventFacade = eventFacade;
            _crashReporting = crashReporting;
            _log = LogProvider.GetLogger(nameof(ThreatProtection));
        }

        public async Task<bool> Start(bool canStart, bool userRequested = false)
        {
            try
            {
                await Semaphore.WaitAsync();

                // Logs only when the call would change the state, e.g. canStart true while the
                // feature is not Started; repeated calls stay quiet.
                if (canStart != (_threatProtectionFeature.State == ThreatProtectionState.Started))
                {
                    _log.Info($"{(canStart ? "Starting" : "Stopping")} Threat Protection, {nameof(userRequested)}:{userRequested}");
                }

                if (canStart)
                {
                    // A false result from IdempotentStart is retried 3 more times, 100 ms apart,
                    // so there are at most 4 attempts; exceptions are not handled by this policy
                    // and go to the catch below.
                    var retryPolicy = Policy
                        .HandleResult<bool>(result => result == false)
                        .WaitAndRetryAsync(3, retryAttempt =>
                        {
                            return TimeSpan.FromMilliseconds(100);
                        });

                    var isSuccessful = await retryPolicy.ExecuteAsync(_threatProtectionFeature.IdempotentStart);
                    if (isSuccessful)
                    {
                        // The enabled flag is saved as true on any successful start, whether the
                        // user asked for it or not.
                        _appSettingsManager.Save(l => l.ThreatProtectionEnabled = true);

                        return true;
                    }

                    // Reached only after every attempt returned false; a TPStartFailed event
                    // naming the gRPC channel is published.
                    await _eventFacade.Publish(new TPStartFailed(IpcServerNames.LorbeRelTPAppGrpcUniqueChannel));
                    return false;
                }

                // canStart false acts as a stop, and Start returns false; the saved flag is
                // cleared only on a user request.
                await _threatProtectionFeature.IdempotentStop();
                if (userRequested)
                {
                    _appSettingsManager.Save(l => l.ThreatProtectionEnabled = false);
                }

                return false;
            }
            catch (Exception e)
            {
                // Any exception, including one thrown during a retry, is logged and turned into
                // false; the finally block still releases the semaphore.
                _log.Error("Failed to start Threat Protection", e);
                return false;
            }
            finally
            {
                Semaphore.Release();
            }
        }

        public async Task Stop(bool userRequested)
        {
            try
            {
                await Semaphore.WaitAsync();

                // Logged only when a running feature is stopped; the stop itself is attempted in
                // every state.
                if (_threatProtectionFeature.State == ThreatProtectionState.Started)
                {
                    _log.Info($"Stopping Threat protection isUserRequested:{userRequested}");
                }

                if (userRequested)
                {
                    // Saved before stopping, so a user's choice is kept even if the stop below
                    // throws.
                    _appSettingsManager.Save(x => x.ThreatProtectionEnabled = false);
                }

                await _threatProtectionFeature.IdempotentStop();
            }
            catch (Exception e)
            {
                _log.Error("Failed to stop Threat Protection", e);
            }
            finally
            {
                Semaphore.Release();
            }
        }

        public async Task Synchronize(bool userCanUseThreatProtection, bool periodicCall = false)
        {
            // Does nothing while the user is partway through accepting demands, so the feature is
            // not started or stopped under those prompts.
            if (_threatProtectionDemandResolver.UserIsInProcessAcceptingDemands)
            {
                return;
            }

            // CurrentCount 0 means a Start or Stop holds the semaphore, so this run is dropped
            // rather than queued. Another call can take the semaphore after this check, in which
            // case the Start or Stop below waits for it.
            if (Semaphore.CurrentCount == 0)
            {
                return;
            }

            var tpEnabled = _appSettingsManager.Get().ThreatProtectionEnabled;
            var available = await _availabilityChecker.IsAvailable();

            // Runs on every call, before the start decision, so availability events are published
            // even when the feature ends up stopped.
            AvailabilityChangeHandler(available);

            if (userCanUseThreatProtection && tpEnabled && available)
            {
                // A stopped VPN service is only reported to crash reporting; the demand check and
                // start still go ahead.
                if (_serviceController.GetServiceStatus() == ServiceStatus.Stop)
                {
                    _crashReporting.SendException(new ThreatProtectionSynchronizeException($"VPN Service is stopped. Periodic call: {periodicCall}"), true);
                }

                // Start runs with userRequested false, so if the demands are not all accepted the
                // feature is stopped and the saved flag stays as it is.
                var canStart = await _threatProtectionDemandResolver.UserAcceptedAllDemands();
                await Start(canStart);
            }
            else
            {
                // Reached when any of the three conditions is false; userRequested false leaves
                // the saved setting unchanged.
                await Stop(false);
            }
        }

        private void AvailabilityChangeHandler(bool currentlyAvailable)
        {
            // On the first call the value is cached and only ThreatProtectionAvailabilityChanged
            // is published; the comparison below then finds no change.
            if (_threatProtectionAvailableCache == null)
            {
                _threatProtectionAvailableCache = currentlyAvailable;

                _eventFacade.Publish(new ThreatProtectionAvailabilityChanged());
            }

            // On a later change the UI-thread FeatureAvailabilityChanged and
            // ThreatProtectionAvailabilityChanged are both published before the cache takes the
            // new value.
            if (_threatProtectionAvailableCache != currentlyAvailable)
            {
                _eventFacade.PublishOnUIThreadAsync(new FeatureAvailabilityChanged());
                _eventFacade.Publish(new ThreatProtectionAvailabilityChanged());
                _threatProtectionAvailableCache = currentlyAvailable;
            }
        }
    }
}
