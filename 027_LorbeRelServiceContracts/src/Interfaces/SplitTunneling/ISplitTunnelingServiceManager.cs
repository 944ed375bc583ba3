/*
 * Contract that updates split tunneling from each tunnel status and from address changes on the
 * VPN and main adapters, both synchronously.
 */
using Liberation.Vpn.VPN;
using LorbeRel.Core.Models.NetworkAdapter;
using VpnStatus = Liberation.Vpn.VPN.VpnStatus;

namespace LorbeRel.Service.Contracts.Interfaces.SplitTunneling
{
    public interface ISplitTunnelingServiceManager
    {
        void HandleVpnStatus(VpnStatus vpnStatus);
        void HandleInterfaceAddressChanged(NetworkAdapterInformation vpnNetworkInterface, NetworkAdapterInformation mainNetworkInterface);
    }
}
