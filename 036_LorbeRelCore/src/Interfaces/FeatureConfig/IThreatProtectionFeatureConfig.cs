/*
 * Asynchronous queries over threat protection switches, each with a cancellation token that
 * callers may omit. Most return a bool, but MonitoringExtensions returns a string and
 * TrustMlPredictionIndex an int, so those two carry values rather than on-off states. The file has
 * no using lines, so Task and CancellationToken resolve through the project's global usings.
 * IsThreatProtectionEnabled here takes a token, unlike the same-named method of
 * IThreatProtectionUserSettingsHelper, so one method cannot implement both.
 */
namespace LorbeRel.Core.Interfaces.FeatureConfig;

/// <summary>
/// Threat protection flags from the remote feature config; the token is optional everywhere.
/// </summary>
public interface IThreatProtectionFeatureConfig
{
    Task<bool> IsThreatProtectionEnabled(CancellationToken ct = default);
    Task<bool> IsThreatProtectionDeprecated(CancellationToken ct = default);
    Task<string> MonitoringExtensions(CancellationToken ct = default);
    Task<bool> IsThreatProtectionEnabledByAPI(CancellationToken ct = default);
    Task<bool> IsUsingIpcCommChannel(CancellationToken ct = default);
    Task<bool> UseLibmanglerLoki(CancellationToken ct = default);
    Task<bool> IsLibsFullLoggingEnabled(CancellationToken ct = default);
    Task<bool> IsDeveloperEventsEnabled(CancellationToken ct = default);
    Task<bool> IsExtensionScanningEnabled(CancellationToken ct = default);
    Task<bool> IsThreatProtectionGrpcChannelHandlingEnabled(CancellationToken ct = default);
    Task<bool> IsMlEnabled(CancellationToken ct = default);
    Task<bool> IsMlConfigurationSet(CancellationToken ct = default);
    /// <summary>
    /// This returns an int rather than a flag, and the signature sets no range for it.
    /// </summary>
    Task<int> TrustMlPredictionIndex(CancellationToken ct = default);
    Task<bool> IsVulnerabilityDetectionDeveloperEventsEnabled(CancellationToken ct = default);
    Task<bool> IsVulnerabilityDetectionEnabled(CancellationToken ct = default);
    Task<bool> CanMigrateUserSettingsForVulnerabilityDetection(CancellationToken ct = default);
    Task<bool> IsCookiesConsentHiderEnabled(CancellationToken ct = default);
    Task<bool> IsPreemptiveScanEnabled(CancellationToken ct = default);
    Task<bool> IsScamDetectionEnabled(CancellationToken ct = default);
    Task<bool> IsTLSNotificationsEnabled(CancellationToken ct = default);
    Task<bool> IsTrackingUrlsEnabled(CancellationToken ct = default);
    Task<bool> IsThreatProtectionProcessMonitoringEnabled(CancellationToken ct = default);
}
