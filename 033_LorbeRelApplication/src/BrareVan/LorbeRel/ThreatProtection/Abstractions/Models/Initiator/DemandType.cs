namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.Initiator;

/// <summary>
/// What a threat protection prerequisite asks of the user before a feature starts.
/// </summary>
public enum DemandType
{
    NoDemand,
    Ignore,
    OptInRequested,
}
