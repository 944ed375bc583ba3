using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Meshnet.ManagingDevices;

/// <summary>
/// The local network access switch of a device was turned on or off (IsOn); IsDeviceLocal tells the own-devices
/// list from the external one.
/// </summary>
public sealed class MeshnetLocalNetworkAccessSwitched(bool isDeviceLocal, bool isOn) : IEvent
{
    public bool IsDeviceLocal { get; } = isDeviceLocal;

    public bool IsOn { get; } = isOn;
}
