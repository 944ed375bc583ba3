namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;

/// <summary>
/// A dedicated server the account owns.
/// </summary>
public sealed class UserDedicatedServer
{
    public string Uuid { get; init; } = string.Empty;

    public bool IsConnectableServer { get; init; }
}
