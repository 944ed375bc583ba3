using Melranex.Communication.Pipes.PubSub;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;

/// <summary>
/// Asks whether some protection features are off (true while the VPN is not active).
/// </summary>
public readonly record struct GetCyberSecSomeFeaturesOff : IQueryRequest<bool>;
