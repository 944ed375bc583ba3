/*
 * Drives the threat protection service lifecycle from the UI side and tracks it in ServiceState.
 * IdempotentStart warms the service up, pushes settings, analytics context and the user token,
 * records the service version and may start process monitoring. It ends in Enabled on success and
 * in Disabled on any failure. IdempotentStop only moves an Enabled service to Disabling and
 * publishes a stop request; the final state arrives later through
 * ThreatProtectionServiceStatusChanged. The user token is cached from TokenUpdated events and
 * pushed straight away only while the service is Enabled; otherwise start sends it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Settings.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.Authentication;

namespace LorbeRel.Application.UIServices.ThreatProtection
{
    public class ThreatProtectionFeature
        : IThreatProtectionFeature,
          IEventHandler<ThreatProtectionSetGrpcChannelStatusRequest>,
          IEventHandler<ThreatProtectionServiceStatusChanged>
    {
        /// <summary>
        /// Written by start, stop and both event handlers; a status event can set any state the
        /// service reports.
        /// </summary>
        public ThreatProtectionServiceState ServiceState { get; private set; }

        private readonly ILogger _log;
        private readonly IThreatProtectionWarmUpController _tpWarmUpController;
        private readonly IThreatProtectionSettingsClient _threatProtectionSettingsClient;
        private readonly IThreatProtectionSettingsProvider _settingsProvider;
        private readonly IUtilitiesClient _utilitiesClient;
        private readonly ICrashReporting _crashReporting;
        private readonly IEventFacade _eventFacade;
        private readonly IThreatProtectionWFPProxyManager _threatProtectionWFPProxyManager;
        private readonly IThreatProtectionFeatureConfig _tpFeatureConfig;
        private readonly IAppSettingsManager _appSettings;
        /// <summary>
        /// Latest token from TokenUpdated. A null or empty value makes TryUpdateToken fail, and the
        /// start fails with it.
        /// </summary>
        private string? _token;
        private readonly IThreatProtectionAnalyticsSettingsManager _threatProtectionAnalyticsSettingsManager;

        public ThreatProtectionFeature(
            IThreatProtectionSettingsProvider settingsProvider,
            IUserTokenProvider userTokenProvider,
            IThreatProtectionSettingsClient threatProtectionSettingsClient,
            IEventFacade eventFacade,
            IUtilitiesClient utilitiesClient,
            ICrashReporting crashReporting,
            IThreatProtectionWarmUpController tpWarmUpController,
            IThreatProtectionWFPProxyManager threatProtectionWfpProxyManager,
            IThreatProtectionFeatureConfig tpFeatureConfig,
            IAppSettingsManager appSettings,
            IThreatProtectionAnalyticsSettingsManager threatProtectionAnalyticsSettingsManager,
            ILoggerFactory loggerFactory)
        {
            _settingsProvider = settingsProvider;
            _threatProtectionSettingsClient = threatProtectionSettingsClient;
            _utilitiesClient = utilitiesClient;
            _crashReporting = crashReporting;
            _eventFacade = eventFacade;
            _tpWarmUpController = tpWarmUpController;
            _threatProtectionWFPProxyManager = threatProtectionWfpProxyManager;
            _tpFeatureConfig = tpFeatureConfig;
            _appSettings = appSettings;
            _threatProtectionAnalyticsSettingsManager = threatProtectionAnalyticsSettingsManager;

            _log = loggerFactory.CreateLogger("ThreatProtection");
            // Subscribed in the constructor, so a token issued before any start is already cached
            // for TryUpdateToken.
            userTokenProvider.TokenUpdated += (_, value) => this.SetUserToken(value);
        }

        /// <returns>Task result if protection is successfully enabled.</returns>
        public async Task<bool> IdempotentStart()
        {
            var resubscribeMqtt = false;
            try
            {
                // Enabling is set only when starting from Disabled. From any other state,
                // including Enabled, the steps below run without changing the state first.
                if (ServiceState == ThreatProtectionServiceState.Disabled)
                {
                    ServiceState = ThreatProtectionServiceState.Enabling;

                    // Marks that a NotificationCenterResubscribed event is due after this attempt.
                    resubscribeMqtt = true;
                }

                // This early return and the token one below skip the resubscribe step at the end
                // of the method, even when resubscribeMqtt was set.
                if (!await _tpWarmUpController.WarmUp(false))
                {
                    ServiceState = ThreatProtectionServiceState.Disabled;
                    _log.LogError("ThreatProtection service start FAILED - Server not ready");
                    return false;
                }

                // The same settings object initialises the analytics context and is then sent as
                // the service settings. Location is pushed only after both, and only if one was
                // already received.
                var settings = await _settingsProvider.Get();
                await _threatProtectionAnalyticsSettingsManager.Init(settings);
                await _threatProtectionSettingsClient.SetThreatProtectionSettings(settings);

                await _threatProtectionAnalyticsSettingsManager.UpdateAnalyticsLocation();
                await UpdateTpServiceVersion();

                // The token is checked after settings and version, so a missing token leaves those
                // calls done but still reports the start as failed.
                var isTokenValid = await this.TryUpdateToken();

                if (!isTokenValid)
                {
                    ServiceState = ThreatProtectionServiceState.Disabled;
                    _log.LogError("ThreatProtection service start FAILED - Cannot update token");
                    return false;
                }

                if (await _tpFeatureConfig.IsThreatProtectionProcessMonitoringEnabled())
                {
                    await _utilitiesClient.MonitorProcessDiagnostics();
                }

                ServiceState = ThreatProtectionServiceState.Enabled;
            }
            catch (Exception exception)
            {
                // Any exception is reported as UnableToStartThreatProtectionException, with the
                // original as its inner exception, and leaves the state Disabled. Unlike the early
                // returns, this path still reaches the resubscribe step.
                _log.LogError(exception, "ThreatProtection service start FAILED with exception");

                _crashReporting.SendException(
                    new UnableToStartThreatProtectionException(exception.Message, exception),
                    true,
                    true);
                ServiceState = ThreatProtectionServiceState.Disabled;
            }

            if (resubscribeMqtt)
            {
                _ = _eventFacade.Publish(new NotificationCenterResubscribed()).SafeIgnore();
            }

            // The property is read again here, so the result reflects the state as it is after all
            // the awaits above.
            return ServiceState == ThreatProtectionServiceState.Enabled;
        }

        /// <summary>
        /// Tries to stop the service, does nothing if the service is not enabled.
        /// </summary>
        public async Task IdempotentStop()
        {
            // Enabling, Disabling and Disabled return without publishing, so a stop issued during
            // a start in progress has no effect.
            if (ServiceState != ThreatProtectionServiceState.Enabled)
            {
                return;
            }

            var requestMqttServerStop = false;

            _log.LogInformation("ThreatProtection service STOPPING");

            if (ServiceState == ThreatProtectionServiceState.Enabled)
            {
                ServiceState = ThreatProtectionServiceState.Disabling;
                requestMqttServerStop = true;
            }

            _log.LogInformation("Publishing Stop ThreatProtection message");
            // The publish is not awaited; ServiceState stays Disabling until a status change event
            // reports a new state.
            _ = _eventFacade
                .Publish(new StopThreatProtectionServiceAndWaitForStatus(requestMqttServerStop))
                .SafeIgnore();
        }

        public async Task Handle(ThreatProtectionServiceStatusChanged notification, CancellationToken cancellationToken)
        {
            await this.HandleThreatProtectionServiceStatusChange(notification.State);
        }

        public Task Handle(ThreatProtectionSetGrpcChannelStatusRequest request, CancellationToken cancellationToken)
        {
            // Only a disabled channel changes the state here; an enabled channel never moves the
            // state towards Enabled.
            if (request.ChannelEnabled is false && ServiceState != ThreatProtectionServiceState.Disabled)
            {
                ServiceState = ThreatProtectionServiceState.Disabled;
            }

            return Task.CompletedTask;
        }

        private async Task UpdateTpServiceVersion()
        {
            var serviceVersion = await _threatProtectionSettingsClient.GetThreatProtectionVersion();

            // The version the service reports is saved as LastRunThreatProtectionVersion on each
            // start that gets this far.
            _appSettings.Save(s => s.LastRunThreatProtectionVersion = serviceVersion);
        }

        private async Task HandleThreatProtectionServiceStatusChange(ThreatProtectionServiceState state)
        {
            // The reported state is taken as is; only Disabled also removes the WFP rule through
            // the proxy manager.
            this.ServiceState = state;
            if (this.ServiceState == ThreatProtectionServiceState.Disabled)
            {
                await _threatProtectionWFPProxyManager.DisableThreatProtectionWFPRule();
            }
        }

        private void SetUserToken(string token)
        {
            _token = token;

            // While the service is not Enabled, the token is only cached for IdempotentStart to
            // send. The update here is not awaited.
            if (ServiceState == ThreatProtectionServiceState.Enabled)
            {
                _threatProtectionSettingsClient.UpdateToken(token).SafeIgnore();
            }
        }

        private async Task<bool> TryUpdateToken()
        {
            try
            {
                // An empty token fails the start. Any exception from the client is logged and
                // turned into false, so IdempotentStart never sees it.
                if (!string.IsNullOrEmpty(_token))
                {
                    await _threatProtectionSettingsClient.UpdateToken(_token);
                    return true;
                }

                _log.LogError("Token is empty");
                return false;
            }
            catch (Exception ex)
            {
                _log.LogError(ex, "Cannot update token");
                return false;
            }
        }
    }
}
