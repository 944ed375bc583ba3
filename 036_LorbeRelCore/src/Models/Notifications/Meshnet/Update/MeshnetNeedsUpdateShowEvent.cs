namespace LorbeRel.Core.Models.Notifications.Meshnet.Update
{
    /// <summary>
    /// Payload-free Event; the type itself signals the occurrence to subscribers.
    /// </summary>
    public class MeshnetNeedsUpdateShowEvent: Event
    { }
}
