namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;

/// <summary>
/// Where a dedicated server stands.
/// </summary>
public sealed class DedicatedServerLocation
{
    public DedicatedServerCountry Country { get; init; } = new();
}
