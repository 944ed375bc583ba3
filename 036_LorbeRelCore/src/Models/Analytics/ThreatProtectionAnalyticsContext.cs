/*
 * Threat-protection preference flag with an optional meta string; it stores values and does
 * nothing else.
 */
#nullable enable
namespace LorbeRel.Core.Models.Analytics;

public class ThreatProtectionAnalyticsContext
{
    public bool UserPreferencesThreatProtectionEnabled { get; set; }

    public string? UserPreferencesThreatProtectionMeta { get; set; }
}
