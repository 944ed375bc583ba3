/*
 * Obsolete-marked event for the login view, holding only the inherited kill switch state.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.Login;

[Obsolete("Remove once Google analytics are phased out")]
public sealed class LoginViewNotification : LoginNotificationBase
{
    public LoginViewNotification(string killSwitchState) : base(killSwitchState)
    {
    }
}
