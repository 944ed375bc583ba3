namespace LorbeRel.Core.Models.Notifications.Meshnet.ManagingDevices
{
    /// <summary>
    /// Marker Event with no data; handlers react to its type only.
    /// </summary>
    public class MeshnetInvitationsTabEvent : Event
    { }
}
