/*
 * Starts, stops and synchronizes the threat protection feature. Starting and stopping are
 * serialized through one static semaphore. Start returns true only when this call brought the
 * feature up; a failed start is rolled back with a stop and reported through a TPStartFailed
 * event. Stop declines while user settings still enable any protection. Synchronize drops the call
 * while accepting demands or while a start or stop holds the semaphore. Otherwise it migrates
 * settings, refreshes availability, and then either asks for a feature-state sync or stops the
 * feature.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Infrastructure.CrashReporting;
using LorbeRel.Shared;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Application.UIServices.ThreatProtection
{
    public class ThreatProtectionStateController : IThreatProtectionInitiator, IThreatProtectionStateSynchronizer
    {
        private readonly IThreatProtectionDemandResolver _threatProtectionDemandResolver;
        private readonly IThreatProtectionFeature _threatProtectionFeature;
        private readonly IEventFacade _eventFacade;
        private readonly IThreatProtectionAvailabilityHelper _threatProtectionAvailabilityHelper;
        private readonly IThreatProtectionUserSettingsHelper _threatProtectionUserSettingsHelper;
        private readonly ILogger _log;
        /// <summary>
        /// Static with a count of 1, so every instance shares one lock and Start and StopFeature
        /// never overlap. Synchronize reads CurrentCount instead of waiting.
        /// </summary>
        private static readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1, 1);

        public ThreatProtectionStateController(
            IThreatProtectionDemandResolver threatProtectionDemandResolver,
            IThreatProtectionFeature threatProtection,
            IThreatProtectionAvailabilityHelper threatProtectionAvailabilityHelper,
            IThreatProtectionUserSettingsHelper threatProtectionUserSettingsHelper,
            IEventFacade eventFacade,
            ILoggerFactory loggerFactory)
        {
            _threatProtectionDemandResolver = threatProtectionDemandResolver;
            _threatProtectionFeature = threatProtection;
            _threatProtectionAvailabilityHelper = threatProtectionAvailabilityHelper;
            _threatProtectionUserSettingsHelper = threatProtectionUserSettingsHelper;
            _eventFacade = eventFacade;
            _log = loggerFactory.CreateLogger("ThreatProtection");
        }

        public ThreatProtectionServiceState State => _threatProtectionFeature.ServiceState;

        public async Task<bool> Start()
        {
            try
            {
                await Semaphore.WaitAsync();

                // A feature that is already running returns false, so callers can read true as
                // "this call started it".
                if (_threatProtectionFeature.ServiceState == ThreatProtectionServiceState.Running)
                {
                    return false;
                }

                // When IdempotentStart fails, the steps below stop the feature so it is not left
                // half started, then publish the failure.
                if (await _threatProtectionFeature.IdempotentStart())
                {
                    return true;
                }

                _log.LogInformation("Starting Threat Protection was NOT successful - Stopping");
                await _threatProtectionFeature.IdempotentStop();

                await _eventFacade.Publish(new TPStartFailed("DraviRel\\ThreatProtection\\ServerIpc"));

                return false;
            }
            catch (Exception e)
            {
                _log.LogError(e, "Failed to start Threat Protection");
                return false;
            }
            finally
            {
                Semaphore.Release();
            }
        }

        public async Task<bool> Stop()
        {
            // If any protection flag is still on in settings, the feature is left running and
            // false tells the caller nothing was stopped.
            if (await _threatProtectionUserSettingsHelper.IsThreatProtectionEnabled())
            {
                await Task.CompletedTask;
                return false;
            }

            await StopFeature();
            return true;
        }

        public async Task Synchronize(bool userCanUseThreatProtection, bool periodicCall = false)
        {
            if (_threatProtectionDemandResolver.UserIsInProcessAcceptingDemands)
            {
                return;
            }
            // A count of 0 means a Start or StopFeature is in progress, so this synchronization is
            // dropped rather than queued behind it.
            if (Semaphore.CurrentCount == 0)
            {
                return;
            }
            
            // The settings migrations run before the availability update and CanStartTP, so both
            // see the converted flags.
            _threatProtectionUserSettingsHelper.ConvertFromLegacySettings();
            await _threatProtectionUserSettingsHelper.MigrateVulnerabilityDetectionSettings();
            await _threatProtectionAvailabilityHelper.UpdateAvailability();
            
            if (await _threatProtectionAvailabilityHelper.CanStartTP(userCanUseThreatProtection))
            {
                // periodicCall true maps to Automatic and false to Manual. The publish is not
                // awaited.
                _eventFacade.Publish(new ThreatProtectionSyncFeatureStates(periodicCall
                    ? ThreatProtectionFeatureCallerOrigin.Automatic
                    : ThreatProtectionFeatureCallerOrigin.Manual)).SafeIgnore();
            }
            else
            {
                // When threat protection may not run, it is stopped under the semaphore whatever
                // state it is in.
                await StopFeature();
            }
        }

        private async Task StopFeature()
        {
            try
            {
                await Semaphore.WaitAsync();

                // The log line is skipped when the feature is already stopped, but IdempotentStop
                // is still called.
                if (_threatProtectionFeature.ServiceState != ThreatProtectionServiceState.Stopped)
                {
                    _log.LogInformation("Stopping Threat protection from state {currentState}", _threatProtectionFeature.ServiceState);
                }

                await _threatProtectionFeature.IdempotentStop();
            }
            catch (Exception e)
            {
                _log.LogError(e, "Failed to stop Threat Protection");
            }
            finally
            {
                Semaphore.Release();
            }
        }
    }
}
