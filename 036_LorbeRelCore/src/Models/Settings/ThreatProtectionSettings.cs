/*
 * Collects the values handed to the threat protection service as plain settable properties: folder
 * and database paths, the web monitoring endpoint, file scanning options, client identity, user
 * identity and feature flags. Strings start null, ints zero and bools false, so any value a caller
 * never sets reaches the service that way.
 */
namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// What the app sends the threat protection service at start: folders, endpoints, file scanning
/// options and the feature flags the service reads.
/// </summary>
public class ThreatProtectionSettings
{
    public string ThreatProtectionFolderPath { get; set; }
    public string WebMonitoringEndpoint { get; set; }
    /// <summary>
    /// This and the file scanning timeouts are plain ints with no unit carried in the type, so
    /// callers and the service must agree on one.
    /// </summary>
    public int WebMonitoringRefreshInterval { get; set; }
    /// <summary>
    /// The extensions travel as one string, not a list, so their format is whatever the reader of
    /// this value parses.
    /// </summary>
    public string FileScanningMonitorExtensions { get; set; }
    public int FileScanningNetworkTimeout { get; set; }
    public int FileScanningTimeout { get; set; }
    public bool FileScanningReportAds { get; set; }
    public bool FileScanningReportOnOpen { get; set; }
    public bool FileScanningReportOnWrite { get; set; }
    public bool FileScanningBrowsersOnly { get; set; }
    public string ClientName { get; set; }
    public bool IsProd { get; set; }
    public string ClientVersion { get; set; }
    public string AnalyticsDatabasePath { get; set; }
    public string CurrentSystemUser { get; set; }
    public bool FullLoggingForLibsEnabled { get; set; }
    public bool DeveloperEventsEnabled { get; set; }
    public bool ExtensionScanningEnabled { get; set; }
    public bool ThreatProtectionGrpcChannelHandlingEnabled { get; set; }
    public bool IsMlEnabled { get; set; }
    public bool IsMlConfigurationSet { get; set; }
    public int TrustMlPredictionIndex { get; set; }
    public string LastUsedLibmanglerVersion { get; set; }
    public bool VulnerabilityDetectionDeveloperEventsEnabled { get; set; }
    public string CurrentUserSID { get; set; }
    public string UserEmail { get; set; }
}
