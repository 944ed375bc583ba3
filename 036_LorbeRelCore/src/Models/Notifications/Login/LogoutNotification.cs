/*
 * Sealed event recording the LogoutSource behind a logout, fixed at construction.
 */
namespace LorbeRel.Core.Models.Notifications.Login;

public sealed class LogoutNotification : Event
{
    public LogoutNotification(LogoutSource logoutSource)
    {
        LogoutSource = logoutSource;
    }

    public LogoutSource LogoutSource { get; }
}
