namespace LorbeRel.Core.Models.Notifications.Meshnet.Invitation
{
    /// <summary>
    /// Payload-free Event; subscribers respond only to the type being published.
    /// </summary>
    public class MeshnetInvitationNoLongerActiveEvent : Event
    { }
}
