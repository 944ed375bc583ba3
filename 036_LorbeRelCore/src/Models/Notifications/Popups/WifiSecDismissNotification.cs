namespace LorbeRel.Core.Models.Notifications.Popups
{
    /// <summary>
    /// Sealed data-free Event; its type alone signals the occurrence.
    /// </summary>
    public sealed class WifiSecDismissNotification : Event
    {}
}
