/*
 * Contract for leak protection driven by tunnel status and VPN config. It can also reapply
 * protection and query or disable the NDivert leak block.
 */
using Liberation.Vpn.VPN;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Vpn;
using VpnStatus = Liberation.Vpn.VPN.VpnStatus;

namespace LorbeRel.Service.Contracts.Interfaces.Security
{
    public interface ILeakGuard
    {

        Task FixLeaks(VpnStatus status, IVpnConfig vpnConfig, string vpnProviderVersion = "");

        Task ReapplyLeakProtection();

        bool DisableNDivertLeakBlock();

        bool IsLeakBlockEnabled();

        void ChangeUserConnectionPreference(bool userRequestedDisconnect);
    }
}
