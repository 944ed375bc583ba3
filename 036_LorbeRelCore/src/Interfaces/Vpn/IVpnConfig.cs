/*
 * Builds a VPN configuration string for a server proxy, with Meshnet disabled unless told
 * otherwise, and exposes the adapter description, adapter name and VPN technology.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Core.Vpn;

namespace LorbeRel.Core.Interfaces.Vpn
{
    public interface IVpnConfig
    {
        Task<string> Build(VpnConnectionProxy serverIp, MeshnetState meshnetState = MeshnetState.Disabled);
        string AdapterDescription { get; }
        string AdapterName { get; }
        VpnTechnology VpnTechnology { get; }
    }
}
