namespace LorbeRel.Core.Models.Notifications.Login
{
    /// <summary>
    /// Marker Event with no data; handlers react to its type alone.
    /// </summary>
    public class LogoutWithKillSwitchOnCancelClickedNotification : Event
    {}
}
