/*
 * A dedicated server's country: id, name and code, plus its city, which defaults to a new empty
 * city rather than null.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;

public sealed class DedicatedServerCountry
{
    public int Id { get; init; }

    public string Name { get; init; } = string.Empty;

    public string Code { get; init; } = string.Empty;

    public DedicatedServerCity City { get; init; } = new();
}
