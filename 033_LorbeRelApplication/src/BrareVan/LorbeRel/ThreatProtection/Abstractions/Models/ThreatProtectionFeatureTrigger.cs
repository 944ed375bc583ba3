namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

/// <summary>
/// Who asked for a threat protection state change.
/// </summary>
public enum ThreatProtectionFeatureTrigger
{
    User,
    ViewHandler,
    ApplicationManagement,
}
