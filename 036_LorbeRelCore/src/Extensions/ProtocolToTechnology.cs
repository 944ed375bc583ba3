/*
 * Converts a proxy protocol to a VPN technology through the protocol's description text, matched
 * against VpnTechnology values by MultiDescriptionAttribute.
 */
using LorbeRel.Core.Attributes;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Core.Vpn;

namespace LorbeRel.Core.Extensions
{
    public static class ProtocolToTechnology
    {
        public static VpnTechnology MapTechnology(this VpnProtocolProxy protocol)
        {
            return protocol.GetDescription().GetEnumValueByDescription<VpnTechnology, MultiDescriptionAttribute>();
        }
    }
}
