/*
 * Base for login-related events, each carrying the kill switch state as a string.
 */
namespace LorbeRel.Core.Models.Notifications.Login;

public class LoginNotificationBase : Event
{
    public string KillSwitchState { get; }

    public LoginNotificationBase(string killSwitchState)
    {
        KillSwitchState = killSwitchState;
    }
}
