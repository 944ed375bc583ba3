/*
 * Service split tunneling modes; Off is 0 and the two active modes are 1 and 2.
 */
namespace LorbeRel.Core.SplitTunneling;
public enum ServiceSplitTunnelingMode
{
    Off,
    VpnDisabledForApps,
    VpnEnabledForApps
}
