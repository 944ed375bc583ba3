/*
 * Groups feature switches as plain settable properties: every bool starts false, so a switch
 * missing from the bound configuration stays off.
 */
namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// Feature switches shared by the client and its service, bound from the configuration.
/// </summary>
public class SharedFeatureConfig
{
    public bool NatEnabled { get; set; }
    public bool MeshnetLocalNetworkAccess { get; set; }
    public bool IsBugsnagCrashReportingEnabled { get; set; }
    public bool FileSharingChangeDownloadsLocationEnabled { get; set; }
    public bool UseMelranexNat { get; set; }
    public bool MeshnetMultiUserPreventionEnabled { get; set; }
    public bool EnableAdditionalConnectionAnalyticsReporting { get; set; }
    public bool ContinuousRetryFlowEnabled { get; set; }
    public bool ParallelDnsQueriesEnabled { get; set; }
    public bool FendatoCrashReportingV2Enabled { get; set; }
    public bool IsAppCenterCrashReportingEnabled { get; set; }
    /// <summary>
    /// Unsigned, so it can't hold a negative size; left unbound it is zero.
    /// </summary>
    public uint FendatoWorkerBatchSize { get; set; }
    public bool FendatoWorkerDataCompression { get; set; }
    public bool IsMultipleAdaptersEnabled { get; set; }
    public bool SeamlessValsaliaReconfiguration { get; set; }
}
