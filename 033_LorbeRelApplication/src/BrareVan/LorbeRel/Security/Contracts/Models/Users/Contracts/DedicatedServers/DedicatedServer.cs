namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;

/// <summary>
/// A dedicated server the account owns.
/// </summary>
public sealed class DedicatedServer
{
    public string Uuid { get; init; } = string.Empty;

    public string? Name { get; init; }

    public ServerStatus Status { get; init; }

    public DedicatedServerLocation? Location { get; init; }

    /// <summary>
    /// Only a running server accepts connections.
    /// </summary>
    public bool IsConnectableServer => Status == ServerStatus.Running;
}
