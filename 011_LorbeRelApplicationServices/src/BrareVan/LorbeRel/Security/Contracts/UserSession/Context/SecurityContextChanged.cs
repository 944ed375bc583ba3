namespace BrareVan.LorbeRel.Security.Contracts.UserSession.Context;

/// <summary>
/// The user's security context (subscriptions and their features) changed; carries no fields,
/// listeners read the current user again.
/// </summary>
public readonly record struct SecurityContextChanged;
