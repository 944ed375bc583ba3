namespace LorbeRel.Core.Models.Notifications.Meshnet
{
    /// <summary>
    /// Marker Event without fields; the class type carries its meaning.
    /// </summary>
    public class MeshnetHostVirtualLanPartyEvent : Event
    { }
}
