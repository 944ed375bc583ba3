/*
 * Sign-up error event that carries the LoginAction it concerns, fixed at construction.
 */
using LorbeRel.Core.Models.Notifications.Login;

namespace LorbeRel.Core.Models.Notifications.Onboarding;

public sealed class SignUpErrorNotification : Event
{
    public LoginAction LoginAction { get; }

    public SignUpErrorNotification(LoginAction loginAction)
    {
        LoginAction = loginAction;
    }
}
