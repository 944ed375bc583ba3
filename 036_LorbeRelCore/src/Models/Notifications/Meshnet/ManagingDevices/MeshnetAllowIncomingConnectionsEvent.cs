namespace LorbeRel.Core.Models.Notifications.Meshnet.ManagingDevices
{
    /// <summary>
    /// Event carrying one flag, set at construction, that tells handlers whether the affected
    /// device is the local one.
    /// </summary>
    public class MeshnetAllowIncomingConnectionsEvent: Event
    {
        public bool IsDeviceLocal { get; }
        public MeshnetAllowIncomingConnectionsEvent(bool isDeviceLocal)
        {
            IsDeviceLocal = isDeviceLocal;
        }
    }
}
