namespace LorbeRel.Infrastructure.IP;

/// <summary>
/// Asks the service for the IP information it holds; answered with an IpLocationInfo.
/// </summary>
public readonly record struct IpInfoRequest;
