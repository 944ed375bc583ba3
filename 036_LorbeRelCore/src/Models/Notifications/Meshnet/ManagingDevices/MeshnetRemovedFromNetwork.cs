using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Meshnet.ManagingDevices;

/// <summary>
/// A device was removed from the Meshnet network; IsDeviceLocal tells the own-devices list from
/// the external one.
/// </summary>
public sealed class MeshnetRemovedFromNetwork(bool isDeviceLocal) : IEvent
{
    public bool IsDeviceLocal { get; } = isDeviceLocal;
}
