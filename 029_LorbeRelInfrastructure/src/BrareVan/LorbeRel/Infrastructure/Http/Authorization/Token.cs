namespace BrareVan.LorbeRel.Infrastructure.Http.Authorization;

/// <summary>
/// The user's API token as the HTTP pipeline stores and renews it.
/// </summary>
public sealed class Token
{
}
