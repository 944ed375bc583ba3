/*
 * Four kinds of preferred location. Fastest is first, so it is the default value.
 */
namespace LorbeRel.Application.ViewModels.Settings.VpnConnection.Models;
public enum PreferredLocationType
{
    Fastest,
    SpecificLocation,
    DedicatedIp,
    DedicatedServer
}
