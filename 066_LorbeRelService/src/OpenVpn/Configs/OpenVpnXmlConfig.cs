/*
 * Builds the XML document describing a connection, which the OpenVPN template transforms: the
 * server IP addresses with their IP versions, optional local settings and a protocol identifier.
 * Addresses are parsed in the constructor, so an invalid string fails early with IPAddress.Parse's
 * exception. An unsupported protocol fails only when Read runs.
 */
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace LorbeRel.Service.OpenVpn.Configs
{
    public class OpenVpnXmlConfig
    {
        private readonly List<IPAddress> _ipAddresses;
        private readonly VpnProtocol _protocol;
        private readonly List<string> _localSettings;

        /// <summary>
        /// Single-server form with no local settings.
        /// </summary>
        public OpenVpnXmlConfig(string address, VpnProtocol vpnProtocol)
            : this(new [] { address }, vpnProtocol, new string[] {})
        {
        }

        public OpenVpnXmlConfig(IEnumerable<string> addresses, VpnProtocol protocol, IEnumerable<string> localSettings)
        {
            _localSettings = localSettings.ToList();
            // Both lists are materialised once, so Read can be called repeatedly with the same
            // result.
            _ipAddresses = addresses.Select(IPAddress.Parse).ToList();
            _protocol = protocol;
        }

        public async Task<string> Read()
        {
            StringBuilder builder = new();

            builder.AppendLine("<?xml version=\"1.0\"?>");
            builder.AppendLine("<config xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">");

            AddIpAddresses(builder);
            AddLocalSettings(builder);

            builder.AppendLine("  <technology identifier=\"" + ParseProtocol(_protocol) + "\" />");
            builder.AppendLine("</config>");

            // The text is built synchronously; Task.FromResult only adapts it to the async
            // signature.
            return await Task.FromResult(builder.ToString());
        }

        private void AddIpAddresses(StringBuilder builder)
        {
            // An empty list yields a self-closing element rather than an empty pair, so the ips
            // node is present either way.
            if (_ipAddresses.Any())
            {
                builder.AppendLine("  <ips>");

                foreach (var address in _ipAddresses)
                {
                    builder.AppendLine($"    <ip address=\"{address}\" version=\"{ParseAddressFamily(address.AddressFamily)}\" />");
                }

                builder.AppendLine("  </ips>");
            }
            else
            {
                builder.AppendLine("  <ips />");
            }
        }

        private void AddLocalSettings(StringBuilder builder)
        {
            // Same shape rule as for the addresses: a self-closing local element when there are no
            // settings.
            if (_localSettings.Any())
            {
                builder.AppendLine("  <local>");

                foreach (var setting in _localSettings)
                {
                    builder.AppendLine($"    <setting>{setting}</setting>");
                }

                builder.AppendLine("  </local>");
            }
            else
            {
                builder.AppendLine("  <local />");
            }
        }

        /// <summary>
        /// Maps the address family to the version number written into the XML: 4 for IPv4, 6 for
        /// IPv6. Any other family throws.
        /// </summary>
        private static int ParseAddressFamily(AddressFamily family)
        {
            if (family == AddressFamily.InterNetwork)
            {
                return 4;
            }

            if (family == AddressFamily.InterNetworkV6)
            {
                return 6;
            }

            throw new NotSupportedException(string.Format(LorbeRel.Resources.Properties.Exceptions.AddressFamilyNotSupportedInOvpnConfiguration, family));
        }

        private static string ParseProtocol(VpnProtocol protocol)
        {
            switch (protocol)
            {
                case VpnProtocol.OpenVpnUdp:
                    return "openvpn_udp";
                case VpnProtocol.OpenVpnTcp:
                    return "openvpn_tcp";
                case VpnProtocol.OpenVpnXorUdp:
                    return "openvpn_xor_udp";
                case VpnProtocol.OpenVpnXorTcp:
                    return "openvpn_xor_tcp";
                // Protocols outside the four OpenVPN variants throw, so Read fails for them.
                default:
                    throw new NotSupportedException(string.Format(LorbeRel.Resources.Properties.Exceptions.ProtocolNotSupportedInOvpnConfiguration, protocol));
            }
        }
    }
}
