/*
 * Immutable country identity whose DisplayName falls back to Name when no non-empty display name
 * was set.
 */
namespace LorbeRel.Application.Services.Servers;

public record CountryIdentity
{
    public required int Id { get; init; }
    public required string Name { get; init; }
    public required int Order { get; init; }
    public string? CountryCode { get; init; }

    public string DisplayName
    {
        // Both null and empty fall back to Name.
        get => (!string.IsNullOrEmpty(_displayName)) ? _displayName : Name;
        init => _displayName = value;
    }

    private readonly string _displayName = string.Empty;
}
