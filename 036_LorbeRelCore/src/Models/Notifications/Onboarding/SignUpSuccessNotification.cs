/*
 * Obsolete-marked sign-up success event holding an optional user creation time beside the kill
 * switch state inherited from the login base.
 */
using System;
using LorbeRel.Core.Models.Notifications.Login;

namespace LorbeRel.Core.Models.Notifications.Onboarding;

[Obsolete("Remove once Google analytics are phased out")]
public sealed class SignUpSuccessNotification : LoginNotificationBase
{
    public DateTime? UserCreationTime { get; }

    public SignUpSuccessNotification(DateTime? userCreationTime, string killSwitchState) : base(killSwitchState)
    {
        UserCreationTime = userCreationTime;
    }
}
