namespace BrareVan.LorbeRel.Security.Contracts.Tokens;

/// <summary>
/// An access token that was valid when it was handed out.
/// </summary>
public sealed record ValidAccessToken(string AccessToken);
