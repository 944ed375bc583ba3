namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

public enum ThreatProtectionFeatureState
{
    Disabled,
    Enabled,
}
