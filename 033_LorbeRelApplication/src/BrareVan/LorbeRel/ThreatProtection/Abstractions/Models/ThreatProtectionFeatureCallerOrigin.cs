namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

public enum ThreatProtectionFeatureCallerOrigin
{
    StartAllFromOnboarding,
}
