namespace LorbeRel.Core.Models.Notifications.Meshnet.ManagingDevices
{
    /// <summary>
    /// Event with a single read-only flag saying whether the device concerned is local, set by the
    /// constructor.
    /// </summary>
    public class MeshnetAllowTrafficRoutingEvent: Event
    {
        public bool IsDeviceLocal { get; }
        public MeshnetAllowTrafficRoutingEvent(bool isDeviceLocal)
        {
            IsDeviceLocal = isDeviceLocal;
        }
    }
}
