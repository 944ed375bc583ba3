namespace LorbeRel.Core.Models.Notifications.Meshnet.ManagingDevices
{
    /// <summary>
    /// Event with a single read-only flag saying whether the device concerned is local, set by the
    /// constructor.
    /// </summary>
    public class MeshnetRemoveFromNetworkEvent: Event
    {
        public bool IsDeviceLocal { get; }
        public MeshnetRemoveFromNetworkEvent(bool isDeviceLocal)
        {
            IsDeviceLocal = isDeviceLocal;
        }
    }
}
