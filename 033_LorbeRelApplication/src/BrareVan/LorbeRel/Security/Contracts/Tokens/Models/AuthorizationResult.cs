namespace BrareVan.LorbeRel.Security.Contracts.Tokens.Models;

/// <summary>
/// The outcome of authorizing the stored token.
/// </summary>
public readonly record struct AuthorizationResult(bool Success, AuthorizationResponse Response);
