namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;

/// <summary>
/// Command turning the lightweight protection on or off; ProtectPillarEnabled tells the reconnect
/// prompt whether the protect pillar is on.
/// </summary>
public readonly record struct ChangeCyberSecState(bool Enable, bool ProtectPillarEnabled);
