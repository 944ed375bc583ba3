/*
 * Obsolete-marked sign-up event after a login intent; it derives from Event directly yet stores
 * its own kill switch state beside an optional registration date.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.Login;

[Obsolete("Remove once Google analytics are phased out")]
public sealed class SignUpSuccessAfterLoginIntentNotification : Event
{
    public DateTime? RegistrationDate { get; }
    public string KillSwitchState { get; }

    public SignUpSuccessAfterLoginIntentNotification(DateTime? registrationDate, string killSwitchState)
    {
        RegistrationDate = registrationDate;
        KillSwitchState = killSwitchState;
    }
}
