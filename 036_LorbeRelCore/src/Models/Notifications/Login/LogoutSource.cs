namespace LorbeRel.Core.Models.Notifications.Login;
/// <summary>
/// Implicit values start at zero, so User is the default.
/// </summary>
public enum LogoutSource
{
    User,

    InvalidToken,

    NotificationCenter
}
