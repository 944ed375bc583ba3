using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Products.Contracts.UserProducts;

/// <summary>
/// Asks for the account's product statuses to be fetched again.
/// </summary>
public sealed class UserProductUpdateRequested : IEvent
{
}
