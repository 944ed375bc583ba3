using BrareVan.LorbeRel.Security.Contracts.Messages.Login;

namespace BrareVan.LorbeRel.Security.Messages.Login;

/// <summary>
/// The signed-in account's data could not be fetched.
/// </summary>
public sealed class FailedToGetCurrentUserData : TimestampedAuthEvent
{
}
