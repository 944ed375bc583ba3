using BrareVan.LorbeRel.Security.Contracts.Messages.Login;

namespace BrareVan.LorbeRel.Security.Messages.Login;

/// <summary>
/// Sign-in or sign-up finished successfully.
/// </summary>
public sealed class AuthSuccess : TimestampedAuthEvent
{
}
