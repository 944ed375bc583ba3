namespace BrareVan.LorbeRel.Security.Contracts.Tokens.Models;

/// <summary>
/// How the API answered a token authorization.
/// </summary>
public enum AuthorizationResponse
{
    Unknown,
    Success,
    TokenExpired,
    RenewTokenExpired,
    RenewTokenNotFound,
    EmailNotConfirmed,
    TooManyRequests
}
