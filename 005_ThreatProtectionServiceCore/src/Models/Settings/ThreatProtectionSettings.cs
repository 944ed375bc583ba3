/*
 * Plain settings bag with public setters and no initial values. An unset string is therefore null,
 * an unset number is 0 and an unset flag is false. It carries folder and database paths, URL
 * monitoring and file scanning options, the client's name and version, the user and the logging
 * switch.
 */
namespace ThreatProtectionService.Core.Models.Settings
{
    /// <summary>
    /// The service's settings as the app sends them (gRPCContracts.ThreatProtectionSettingsRequest
    /// maps onto it by name).
    /// </summary>
    public class ThreatProtectionSettings
    {
        public string ThreatProtectionFolderPath { get; set; }
        public string UrlMonitoringEndpoint { get; set; }
        public int UrlMonitoringRefreshInterval { get; set; }
        public bool FileScanningReportOnOpen { get; set; }
        public bool FileScanningReportOnWrite { get; set; }
        public bool FileScanningReportAds { get; set; }
        public bool FileScanningBrowsersOnly { get; set; }
        public string FileScanningMonitorExtensions { get; set; }
        public int FileScanningTimeout { get; set; }
        public int FileScanningNetworkTimeout { get; set; }
        public string ClientVersion { get; set; }
        public string ClientName { get; set; }
        public bool IsProd { get; set; }
        public string AnalyticsDatabasePath { get; set; }
        public string CurrentSystemUser { get; set; }
        public bool FullLoggingForLibsEnabled { get; set; }
    }
}
