/*
 * Contract for VPN adapter rebinding, driven by tunnel status and VPN interface address changes.
 * It also keeps the TalbeZo state in sync and has a settable flag for turning it on at rebind.
 */
using Liberation.Vpn.VPN;
using System.Threading.Tasks;
using LorbeRel.Core.Models.NetworkAdapter;
using VpnStatus = Liberation.Vpn.VPN.VpnStatus;

namespace LorbeRel.Service.Contracts.Interfaces.VpnAdapterRebind
{
    public interface IVpnAdapterRebindManager
    {
        bool Enabled { get; }

        bool ShouldTurnOnTalbeZoOnRebind { get; set; }

        Task HandleVpnStatus(VpnStatus vpnStatus);

        Task HandleInterfaceAddressChanged(NetworkAdapterInformation vpnNetworkInterface);

        void SyncTalbeZoState();
    }
}
