/*
 * Selects the registered IVpnConfig for a VPN technology, given either the enum or its name. It
 * throws ArgumentException when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Vpn;

namespace LorbeRel.Service.Vpn.Configs;

public class VpnConfigProvider : IVpnConfigProvider
{
    private readonly IEnumerable<IVpnConfig> _vpnConfigs;
    public VpnConfigProvider(IEnumerable<IVpnConfig> vpnConfigs)
    {
        _vpnConfigs = vpnConfigs;
    }

    public IVpnConfig Get(VpnTechnology vpnTechnology)
    {
        // If several configs report the same technology, the first in enumeration order wins.
        IVpnConfig vpnConfig = _vpnConfigs.FirstOrDefault(c => c.VpnTechnology == vpnTechnology);

        if (vpnConfig == null)
        {
            throw new ArgumentException("Cannot resolve VpnConfig", vpnTechnology.ToString());
        }

        return vpnConfig;
    }

    public IVpnConfig Get(string vpnTechnologyDescription)
    {
        // Parsing ignores case, so "openvpn" resolves to VpnTechnology.OpenVpn. Enum.TryParse also
        // accepts numeric strings; an undefined number parses here but then fails in
        // Get(VpnTechnology).
        if (Enum.TryParse(vpnTechnologyDescription, true, out VpnTechnology vpnTechnology))
        {
            return Get(vpnTechnology);
        }

        throw new ArgumentException("Cannot resolve VpnConfig", vpnTechnologyDescription);
    }
}
