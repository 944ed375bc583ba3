using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Messages.Login;

/// <summary>
/// The user is authenticated; the login screen checks the current user and finishes signing in.
/// </summary>
public sealed class FinishLoginWhenUserAuthenticated : IUiEvent
{
}
