/*
 * Exposes one entry point that passes a VpnStatus to split-tunneling handling.
 */
using Liberation.Vpn.VPN;

namespace LorbeRel.Service.SplitTunneling;

public interface ISplitTunnelingServiceManager
{
    void SplitTunnelingHandleVpnStatus(VpnStatus vpnStatus);
}
