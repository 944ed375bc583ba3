/*
 * Obsolete-marked login success event that only carries the inherited kill switch state.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.Login;

[Obsolete("Remove once Google analytics are phased out")]
public sealed class LoginSuccessNotification : LoginNotificationBase
{
    public LoginSuccessNotification(string killSwitchState) : base(killSwitchState)
    {
    }
}
