/*
 * Certificate validation feature switches. By default the PDP flow and PDP analytics are off,
 * fallback to the old validation is on, and the analytics aggregation timeout is 5 minutes.
 */
namespace LorbeRel.Core.Models.Settings;

public class CertificateValidationFeatureConfig
{
    public bool PdpInfoAnalyticsEnabled { get; set; } = false;

    public bool FallbackToOldCertificateValidation { get; set; } = true;

    public bool PdpFlowEnabled { get; set; } = false;
    
    public int PdpAnalyticsAggregationTimeoutMinutes { get; set; } = 5;
}
