namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;

/// <summary>
/// Whether the lightweight protection is in effect, published when that changes.
/// </summary>
public readonly record struct CyberSecActiveState(bool Active);
