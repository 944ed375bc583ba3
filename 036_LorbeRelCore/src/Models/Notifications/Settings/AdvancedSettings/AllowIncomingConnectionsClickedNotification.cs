namespace LorbeRel.Core.Models.Notifications.Settings.AdvancedSettings
{
    /// <summary>
    /// Marker Event with no data; handlers react to its type alone.
    /// </summary>
    public class AllowIncomingConnectionsClickedNotification : Event
    { }
}
