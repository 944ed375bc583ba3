namespace LorbeRel.Application.Tabs;

/// <summary>
/// The traffic-routing tabs by index: the user's own devices first, then external devices.
/// </summary>
public enum MeshnetTrafficRoutingTabId
{
    MyDevices = 0,
    ExternalDevices = 1,
}
