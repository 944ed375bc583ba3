using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Meshnet.ManagingDevices;

/// <summary>
/// "Manage settings" was clicked for a device; IsDeviceLocal tells the own-devices list from the
/// external one.
/// </summary>
public sealed class MeshnetManageSettingsClicked(bool isDeviceLocal) : IEvent
{
    public bool IsDeviceLocal { get; } = isDeviceLocal;
}
