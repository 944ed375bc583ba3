namespace LorbeRel.Core.Models.Notifications.Meshnet.Popup
{
    /// <summary>
    /// Empty Event without data; handlers match on its type only.
    /// </summary>
    public class MeshnetPopupDisableThreatProtectionEvent : Event
    { }
}
