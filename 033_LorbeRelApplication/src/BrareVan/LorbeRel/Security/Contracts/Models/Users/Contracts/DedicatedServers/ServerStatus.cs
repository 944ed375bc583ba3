namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;

/// <summary>
/// Lifecycle state of a dedicated server.
/// </summary>
public enum ServerStatus
{
    Unknown,
    OrderApproved,
    Running,
    WaitingForMaintenance,
    Maintenance,
    Moved
}
