/*
 * Assembles a TelioFeaturesBuilder from feature flags, analytics consent and remote config values,
 * and returns the builder. TelioJsonConfig is the only entry point. It awaits each flag and
 * setting one after another, adds optional features only when their flag allows, and always adds
 * the WireGuard, DERP and link-detection settings. The provider keeps no state between calls
 * beyond its three injected sources.
 */
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Settings.Analytics;
using DraviRel.Telio.Entities.TelioFeatures;
using System.Threading.Tasks;

namespace Liberation.Vpn.Telio.Providers
{
    public class TelioConfigProvider
    {
        private readonly IAnalyticsServiceSettingsProvider _analyticsServiceSettingsProvider;
        private readonly ILorbeRelServiceFeatureConfig _serviceFeatureConfig;
        private readonly IServiceRemoteConfigSettings _settingsManager;

        public TelioConfigProvider(
            ILorbeRelServiceFeatureConfig serviceFeatureConfig,
            IAnalyticsServiceSettingsProvider analyticsServiceSettingsProvider,
            IServiceRemoteConfigSettings settingsManager)
        {
            _serviceFeatureConfig = serviceFeatureConfig;
            _analyticsServiceSettingsProvider = analyticsServiceSettingsProvider;
            _settingsManager = settingsManager;
        }

        public async Task<TelioFeaturesBuilder> TelioJsonConfig()
        {
            var result = new TelioFeaturesBuilder();

            // Lana is added only when its flag is on and anonymous data may be sent; because the
            // flag is awaited first, the consent property is read only after the flag returns
            // true.
            if (await _serviceFeatureConfig.UseTelioLana() && _analyticsServiceSettingsProvider.CanSendAnonymousData)
            {
                result.AddLana(_analyticsServiceSettingsProvider.AnalyticsServiceDatabasePath,
                    _analyticsServiceSettingsProvider.IsProd);
            }

            if (await _serviceFeatureConfig.UseTelioNurse() &&
                _analyticsServiceSettingsProvider.CanSendAnonymousData)
            {
                // When the QoS flag is off, null is passed to AddNurse in place of a QoS feature.
                var qosAnalyticsDict = await _serviceFeatureConfig.UseTelioNurseQoSAnalytics()
                    ? TelioFeaturesBuilder.BuildQosFeature() : null;
                result.AddNurse(_analyticsServiceSettingsProvider.Fingerprint, qosAnalyticsDict,
                    initialHeartbeatIntervalMs: await _settingsManager.GetTelioInitialHeartbeatInterval(),
                    heartbeatIntervalMs: await _settingsManager.GetTelioHeartbeatInterval());
            }

            // The direct route depends only on its own flag, not on analytics consent.
            if (await _serviceFeatureConfig.UseMeshnetTelioDirectRoute())
            {
                result.AddDirect();
            }

            // The features from here on are added on every call, whatever the flags, using values
            // read from remote config settings.
            result.AddWireguard(
                TelioFeaturesBuilder.BuildWireguardFeature(
                    wireguardProxyingKeepAliveValue: await _settingsManager.GetTelioWireguardProxyingKeepAliveValue(),
                    wireguardDirectKeepAliveValue: await _settingsManager.GetTelioWireguardDirectKeepAliveValue(),
                    wireguardStunKeepAliveValue: await _settingsManager.GetTelioWireguardStunKeepAliveValue()));

            result.AddDerp(await _settingsManager.GetTelioDerpTcpKeepAliveValue(),
                await _settingsManager.GetTelioDerpKeepAliveValue(),
                await _settingsManager.GetTelioDerpEnablePoolingValue());

            result.AddLinkDetection(
                noNetRttTimeoutSeconds: await _settingsManager.GetTelioNoNetRttTimeoutSeconds());

            return result;
        }
    }
}
