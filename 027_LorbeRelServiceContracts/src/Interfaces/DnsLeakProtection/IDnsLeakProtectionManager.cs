/*
 * Contract for DNS leak protection that reports whether it is on and reacts asynchronously to each
 * tunnel status.
 */
using Liberation.Vpn.VPN;
using System.Threading.Tasks;
using VpnStatus = Liberation.Vpn.VPN.VpnStatus;

namespace LorbeRel.Service.Contracts.Interfaces.DnsLeakProtection
{
    public interface IDnsLeakProtectionManager
    {
        bool Enabled { get; }

        Task HandleVpnStatus(VpnStatus vpnStatus);
    }
}
