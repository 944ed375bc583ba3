/*
 * Returns an IVpnConfig, looked up either by VpnTechnology value or by a technology description
 * string.
 */
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Vpn;

namespace LorbeRel.Service.Vpn.Configs;

public interface IVpnConfigProvider
{
    IVpnConfig Get(VpnTechnology vpnTechnology);
    IVpnConfig Get(string vpnTechnologyDescription);
}
