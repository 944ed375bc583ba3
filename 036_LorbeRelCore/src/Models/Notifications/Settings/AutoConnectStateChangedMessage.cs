namespace LorbeRel.Core.Models.Notifications.Settings
{
    /// <summary>
    /// Data-free Event; its type alone tells handlers what changed.
    /// </summary>
    public class AutoConnectStateChangedMessage : Event
    {
    }
}
