namespace ThreatProtectionService.Core.Configuration;

/// <summary>
/// Remote feature switches of the service, read through IOptionsMonitor so changes apply at once.
/// </summary>
public class ThreatProtectionFeatureConfig
{
    public bool IsWebMonitoringPerformanceMeasurementEnabled { get; set; }
}
