namespace LorbeRel.Core.Interfaces.CyberSec;

/// <summary>
/// Immutable value message; true requests turning blocking on, false off.
/// </summary>
public readonly record struct CyberSecStateChangeRequested(bool Enable);
