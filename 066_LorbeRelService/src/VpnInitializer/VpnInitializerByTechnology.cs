/*
 * Selects the active VPN connection manager for a given protocol. It maps the protocol to its VPN
 * technology and passes that technology's description to VpnConnectionManager.
 */
using System.Threading.Tasks;
using Liberation.Vpn.VPN;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Vpn;

namespace LorbeRel.Service.VpnInitializer
{
    public class VpnInitializerByTechnology
    {
        private readonly VpnConnectionManager _vpnConnectionManager;

        public VpnInitializerByTechnology(
            VpnConnectionManager vpnConnectionManager)
        {
            _vpnConnectionManager = vpnConnectionManager;
        }

        public Task Initialize(VpnProtocol vpnProtocol)
        {
            // When the protocol maps to no technology, the null-conditional passes null on to the
            // manager. The manager's task is returned without being awaited.
            return _vpnConnectionManager.UpdateActiveVpnConnectionManager(VpnTechnologyExtensions.VpnTechnologyFromProtocol(vpnProtocol)?.GetDescription());
        }
    }
}
