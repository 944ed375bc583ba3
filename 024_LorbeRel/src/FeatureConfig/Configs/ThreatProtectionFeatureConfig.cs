/*
 * Reads threat protection flags and settings from the remote feature config by fixed key, with one
 * asynchronous method per flag, all through the lookups FeatureConfigBase provides. Each method
 * passes on its key and cancellation token, plus a default only where one is written out. Keys are
 * plain strings and often differ from the method name. Renaming a method keeps the flag it reads,
 * but editing a string reads a different flag.
 */
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Abstractions;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.FeatureConfig.Configs
{
    /// <summary>
    /// Threat protection switches from the remote feature config, each read under its own name.
    /// Everything defaults to off except the monitored extensions ("*", all files), the Loki
    /// engine, and the IPC channel (the service's pipe, the one channel the service serves).
    /// </summary>
    public class ThreatProtectionFeatureConfig : FeatureConfigBase, IThreatProtectionFeatureConfig
    {
        /// <summary>
        /// The feature config given here goes to the base class, which every lookup below uses;
        /// this class keeps no state of its own.
        /// </summary>
        public ThreatProtectionFeatureConfig(IFeatureConfig featureConfig) : base(featureConfig)
        {
        }

        public Task<bool> IsThreatProtectionEnabled(CancellationToken ct = default) => IsEnabled("ThreatProtectionEnabled", ct);
        public Task<bool> IsThreatProtectionDeprecated(CancellationToken ct = default) => IsEnabled("ThreatProtectionDeprecated", ct);
        /// <summary>
        /// This is the only string lookup, and its default is passed explicitly as the third
        /// argument, after the token.
        /// </summary>
        public Task<string> MonitoringExtensions(CancellationToken ct = default) => GetStringValue("MonitoringExtensions", ct, "*");
        /// <summary>
        /// The key is EnableThreatProtectionByAPI, not the method name, so a search of the remote
        /// config by method name will not find it.
        /// </summary>
        public Task<bool> IsThreatProtectionEnabledByAPI(CancellationToken ct = default) => IsEnabled("EnableThreatProtectionByAPI", ct);
        /// <summary>
        /// These two pass true as the third argument; all other boolean lookups pass none and so
        /// take whatever default the base lookup uses.
        /// </summary>
        public Task<bool> IsUsingIpcCommChannel(CancellationToken ct = default) => IsEnabled("ThreatProtectionIsUsingIpcCommChannel", ct, true);
        public Task<bool> UseLibmanglerLoki(CancellationToken ct = default) => IsEnabled("UseLibmanglerLoki", ct, true);
        public Task<bool> IsLibsFullLoggingEnabled(CancellationToken ct = default) => IsEnabled("ThreatProtectionLibsFullLoggingEnabled", ct);
        public Task<bool> IsDeveloperEventsEnabled(CancellationToken ct = default) => IsEnabled("ThreatProtectionDeveloperEventsEnabled", ct);
        public Task<bool> IsExtensionScanningEnabled(CancellationToken ct = default) => IsEnabled("ThreatProtectionExtensionScanningEnabled", ct);
        public Task<bool> IsThreatProtectionGrpcChannelHandlingEnabled(CancellationToken ct = default) => IsEnabled("ThreatProtectionGrpcChannelHandlingEnabled", ct);
        public Task<bool> IsMlEnabled(CancellationToken ct = default) => IsEnabled("ThreatProtectionMlEnabled", ct);
        public Task<bool> IsMlConfigurationSet(CancellationToken ct = default) => IsEnabled("ThreatProtectionMlConfigurationSet", ct);
        /// <summary>
        /// This is the only integer lookup, and it passes no default.
        /// </summary>
        public Task<int> TrustMlPredictionIndex(CancellationToken ct = default) => GetIntValue("ThreatProtectionTrustMlPredictionIndex", ct);
        public Task<bool> IsVulnerabilityDetectionDeveloperEventsEnabled(CancellationToken ct = default) => IsEnabled("VulnerabilityDetectionDeveloperEventsEnabled", ct);
        public Task<bool> IsVulnerabilityDetectionEnabled(CancellationToken ct = default) => IsEnabled("VulnerabilityDetectionEnabled", ct);
        public Task<bool> CanMigrateUserSettingsForVulnerabilityDetection(CancellationToken ct = default) => IsEnabled("VulnerabilityDetectionUserSettingsMigration", ct);
        public Task<bool> IsCookiesConsentHiderEnabled(CancellationToken ct = default) => IsEnabled("CookiesConsentHiderEnabled", ct);
        public Task<bool> IsPreemptiveScanEnabled(CancellationToken ct = default) => IsEnabled("PreemptiveScanEnabled", ct);
        public Task<bool> IsScamDetectionEnabled(CancellationToken ct = default) => IsEnabled("ScamDetectionEnabled", ct);
        public Task<bool> IsTLSNotificationsEnabled(CancellationToken ct = default) => IsEnabled("TLSNotificationsEnabled", ct);
        public Task<bool> IsTrackingUrlsEnabled(CancellationToken ct = default) => IsEnabled("TrackingUrlsEnabled", ct);
        /// <summary>
        /// The key is ProcessMonitoringEnabled, without the ThreatProtection prefix that the method
        /// name carries.
        /// </summary>
        public Task<bool> IsThreatProtectionProcessMonitoringEnabled(CancellationToken ct = default) => IsEnabled("ProcessMonitoringEnabled", ct);
    }
}
