namespace LorbeRel.Core.Models.Notifications.Settings
{
    /// <summary>
    /// Payload-free Event; its class type is the entire message.
    /// </summary>
    public class SplitTunnelingGenericTroubleshooterShownNotification : Event
    {
    }
}
