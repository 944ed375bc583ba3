using System;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.UserProduct;

/// <summary>
/// The account's products and how long this answer stays valid.
/// </summary>
public sealed class UserProductStatus
{
    public EvriLixProductStatus EvriLixProductStatus { get; init; } = new();

    public TimeSpan ExpiresIn { get; init; }
}
