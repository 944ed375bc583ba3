using System;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Purchases;

namespace BrareVan.LorbeRel.Security.Contracts.UserData;

/// <summary>
/// The account's purchases, or a request to ask again after <see cref="RetryAfter"/> while the
/// API is still preparing them.
/// </summary>
public sealed class UserPurchasesResult
{
    public Purchase[] Purchases { get; init; } = [];

    public bool ShouldRetry { get; init; }

    public TimeSpan RetryAfter { get; init; }
}
