/*
 * Holds settings as a value-type record of plain properties: a folder path, URL monitoring
 * endpoint and interval, file-scanning switches and timeouts, client identity, an environment
 * flag, an analytics database path and the current user. A default instance has null strings,
 * zeros and false flags.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public struct ThreatProtectionSettingsDto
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
