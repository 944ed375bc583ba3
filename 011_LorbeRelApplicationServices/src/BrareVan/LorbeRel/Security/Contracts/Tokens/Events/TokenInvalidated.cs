using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Contracts.Tokens.Events;

/// <summary>
/// The security layer found the user's token invalid; the app logs the user out.
/// </summary>
public sealed class TokenInvalidated : IEvent
{
}
