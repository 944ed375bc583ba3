/*
 * Event holding the logout source, fixed at construction.
 */
namespace LorbeRel.Core.Models.Notifications.Login;

public class LogoutAttemptNotification : Event
{
    public LogoutAttemptNotification(LogoutSource source)
    {
        Source = source;
    }

    public LogoutSource Source { get; }
}
