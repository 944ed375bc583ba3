using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications.Login;

namespace BrareVan.LorbeRel.Security.Messages.Login;

/// <summary>
/// Asks the login screen to sign the user in; LoginAction says what started it.
/// </summary>
public sealed class TryToLoginUser : IUiEvent
{
    public TryToLoginUser(LoginAction loginAction)
    {
        LoginAction = loginAction;
    }

    public LoginAction LoginAction { get; }
}
