/*
 * Asynchronously supplies IVpnManager instances, one getter for OpenVpn and one for Telio.
 */
using System.Threading.Tasks;
using Liberation.Vpn.VPN;

namespace LorbeRel.Service.Vpn;

public interface IVpnManagerCreator
{
    Task<IVpnManager> GetOpenVpnManager();
    Task<IVpnManager> GetTelioManager();
}
