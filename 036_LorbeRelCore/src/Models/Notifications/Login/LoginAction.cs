namespace LorbeRel.Core.Models.Notifications.Login;
/// <summary>
/// Unknown is zero, so it is the value of an unset field.
/// </summary>
public enum LoginAction
{
    Unknown,

    Signup,

    Login
}
