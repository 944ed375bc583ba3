namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.UserProduct;

/// <summary>
/// The account's state in the password manager product and its cloud storage.
/// </summary>
public sealed record EvriLixProductStatus(
    bool HasAccess = false,
    bool HasFiles = false,
    bool HasImages = false,
    bool HasPpFilesSynced = false)
{
    public bool IsActive { get; init; }

    public bool IsUsedOnce { get; init; }

    public bool IsMasterPasswordSet { get; init; }

    public bool IsPaid { get; init; }
}
