namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;

/// <summary>
/// The lightweight protection setting, published when it changes.
/// </summary>
public readonly record struct CyberSecState(bool Enabled);
