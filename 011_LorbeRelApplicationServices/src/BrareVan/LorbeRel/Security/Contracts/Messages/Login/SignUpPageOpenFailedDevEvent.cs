using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// Developer event: the sign-up page could not be opened.
/// </summary>
public sealed class SignUpPageOpenFailedDevEvent : IEvent
{
}
