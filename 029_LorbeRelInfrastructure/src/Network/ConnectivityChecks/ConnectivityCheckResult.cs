namespace LorbeRel.Infrastructure.Network.ConnectivityChecks;

/// <summary>
/// Detail is human-readable text for display or logs, and it is not meant to be parsed.
/// </summary>
public readonly record struct ConnectivityCheckResult(bool IsSuccess, string Detail);
