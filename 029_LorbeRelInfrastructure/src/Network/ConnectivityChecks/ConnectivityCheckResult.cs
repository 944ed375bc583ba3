namespace LorbeRel.Infrastructure.Network.ConnectivityChecks;

/// <summary>
/// Details is human-readable text for display or logs, and it is not meant to be parsed.
/// </summary>
public readonly record struct ConnectivityCheckResult(bool Verdict, string Details);
