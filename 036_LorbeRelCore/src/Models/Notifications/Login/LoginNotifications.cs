/*
 * Login events. Intent and error carry nothing beyond the base Event. Flow success adds an
 * optional user creation time and the login action, both fixed at construction.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.Login;

public sealed class LoginIntentNotification : Event
{
}

public sealed class LoginErrorNotification : Event
{
}

public sealed class LoginFlowSuccessNotification : Event
{
    public LoginFlowSuccessNotification(DateTime? userCreationTime, LoginAction loginAction)
    {
        UserCreationTime = userCreationTime;
        LoginAction = loginAction;
    }

    public DateTime? UserCreationTime { get; }

    public LoginAction LoginAction { get; }
}
