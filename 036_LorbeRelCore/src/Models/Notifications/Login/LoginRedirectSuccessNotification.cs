/*
 * Login redirect success event that adds nothing to the inherited kill switch state.
 */
namespace LorbeRel.Core.Models.Notifications.Login;

public sealed class LoginRedirectSuccessNotification : LoginNotificationBase
{
    public LoginRedirectSuccessNotification(string killSwitchState) : base(killSwitchState)
    {
    }
}
