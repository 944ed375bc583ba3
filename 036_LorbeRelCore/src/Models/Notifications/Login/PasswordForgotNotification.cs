namespace LorbeRel.Core.Models.Notifications.Login
{
    /// <summary>
    /// Sealed marker Event without properties; the type itself is the signal.
    /// </summary>
    public sealed class PasswordForgotNotification : Event
    {}
}
