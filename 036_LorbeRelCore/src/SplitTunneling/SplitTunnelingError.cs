/*
 * Split tunneling failure kinds, numbered 0 to 6 in declaration order.
 */
namespace LorbeRel.Core.SplitTunneling;
public enum SplitTunnelingError
{
    DriverNotInstalled,
    ServiceNotRunning,
    FailedToEnable,
    FailedToReapply,
    FailedToDisable,
    NoVpnAdapterInformation,
    NoMainAdapterInformation
}
