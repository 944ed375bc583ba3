using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// Developer event: the sign-in page was opened in the browser.
/// </summary>
public sealed class LoginPageOpenedDevEvent : IEvent
{
}
