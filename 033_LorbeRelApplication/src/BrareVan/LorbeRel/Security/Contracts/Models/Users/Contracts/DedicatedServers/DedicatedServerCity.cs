/*
 * A dedicated server's city: an id, a name, and an optional identifier that may be null.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;

public sealed class DedicatedServerCity
{
    public int Id { get; init; }

    public string Name { get; init; } = string.Empty;

    public string? Identifier { get; init; }
}
