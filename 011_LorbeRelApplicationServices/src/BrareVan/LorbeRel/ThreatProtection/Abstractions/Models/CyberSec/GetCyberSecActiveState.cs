using Melranex.Communication.Pipes.PubSub;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;

/// <summary>
/// Asks whether the lightweight protection is in effect right now.
/// </summary>
public readonly record struct GetCyberSecActiveState : IQueryRequest<bool>;
