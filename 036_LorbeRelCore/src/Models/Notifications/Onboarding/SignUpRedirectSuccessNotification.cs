/*
 * Obsolete-marked sign-up redirect success event that reuses the login notification base only to
 * carry the kill switch state.
 */
using System;
using LorbeRel.Core.Models.Notifications.Login;

namespace LorbeRel.Core.Models.Notifications.Onboarding;

[Obsolete("Remove once Google analytics are phased out")]
public sealed class SignUpRedirectSuccessNotification : LoginNotificationBase
{
    public SignUpRedirectSuccessNotification(string killSwitchState) : base(killSwitchState)
    {
    }
}
