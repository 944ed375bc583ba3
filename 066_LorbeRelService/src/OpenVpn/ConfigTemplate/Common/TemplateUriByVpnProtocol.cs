/*
 * Maps a protocol to the relative download location of its XSLT template, using the same XOR test
 * as the local path and the cache key, so a protocol's downloaded, stored and cached templates
 * agree.
 */
using LorbeRel.Core.Models.Vpn;
using System.Diagnostics.CodeAnalysis;

namespace LorbeRel.Service.OpenVpn.ConfigTemplate.Common
{
    [ExcludeFromCodeCoverage]
    public static class TemplateUriByVpnProtocol
    {
        private const string XorTemplate = "/configs/templates/ovpn_xor/1.0/template.xslt";
        private const string Template = "/configs/templates/ovpn/1.0/template.xslt";

        public static string Value(VpnProtocol protocol)
        {
            if (protocol == VpnProtocol.OpenVpnXorUdp || protocol == VpnProtocol.OpenVpnXorTcp)
            {
                return XorTemplate;
            }

            return Template;
        }
    }
}
