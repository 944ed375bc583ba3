namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Purchases;

/// <summary>
/// One purchase of the account, as analytics reports it.
/// </summary>
public sealed class Purchase
{
}
