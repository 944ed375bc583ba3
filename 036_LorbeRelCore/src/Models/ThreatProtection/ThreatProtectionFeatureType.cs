/*
 * Lists the three threat protection features; WebProtection is zero, the default.
 */
namespace LorbeRel.Core.Models.ThreatProtection
{
    public enum ThreatProtectionFeatureType
    {
        WebProtection,
        FileProtection,
        VulnerabilityDetection
    }
}
