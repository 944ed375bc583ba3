namespace LorbeRel.Core.Models.Notifications.Settings
{
    /// <summary>
    /// Sealed marker Event; handlers react to its type with no payload.
    /// </summary>
    public sealed class SplitTunnelingTroubleshooterRestartClickedNotification : Event
    {}
}
