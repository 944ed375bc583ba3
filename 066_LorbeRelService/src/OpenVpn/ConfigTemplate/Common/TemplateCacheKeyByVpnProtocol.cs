/*
 * Yields the cache key for a protocol's config template: OpenVpnXorUdp and OpenVpnXorTcp share the
 * XOR key, and every other protocol value, including any that is not OpenVPN, falls through to the
 * plain key.
 */
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.Vpn;
using System.Diagnostics.CodeAnalysis;

namespace LorbeRel.Service.OpenVpn.ConfigTemplate.Common
{
    [ExcludeFromCodeCoverage]
    public sealed class TemplateCacheKeyByVpnProtocol : IScalar<string>
    {
        private readonly VpnProtocol _protocol;

        public TemplateCacheKeyByVpnProtocol(VpnProtocol protocol)
        {
            _protocol = protocol;
        }

        public string Value()
        {
            if (_protocol == VpnProtocol.OpenVpnXorUdp || _protocol == VpnProtocol.OpenVpnXorTcp)
            {
                return "openvpn-xor-template";
            }

            return "openvpn-template";
        }
    }
}
