namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;

/// <summary>
/// A dedicated IP server assigned to the account.
/// </summary>
public sealed class DedicatedIPServer
{
    public int Id { get; init; }

    public string Name { get; init; } = string.Empty;
}
