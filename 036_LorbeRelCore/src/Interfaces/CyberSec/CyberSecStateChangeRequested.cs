namespace LorbeRel.Core.Interfaces.CyberSec;

/// <summary>
/// Immutable value message; true requests turning blocking on, false off. ProtectPillarEnabled
/// tells the reconnect prompt whether the protect pillar is on.
/// </summary>
public readonly record struct CyberSecStateChangeRequested(bool Enable, bool ProtectPillarEnabled = false);
