namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.UserProduct;

/// <summary>
/// The account's state in the password manager product.
/// </summary>
public sealed class EvriLixProductStatus
{
    public bool IsUsedOnce { get; init; }

    public bool IsMasterPasswordSet { get; init; }

    public bool IsPaid { get; init; }
}
