/*
 * Immutable bundle of what a VPN connection needs: the server description, DNS hosts, protocol, a
 * credentials array, and a user name with a SecureString password. As a readonly struct it copies
 * only references, so copies share the same arrays, and those arrays can still be changed in
 * place.
 */
using System.Security;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Models.Vpn
{
    public readonly struct VpnConnectionSettings
    {
        public ServerDescription ServerDescription { get; }

        public string[] DnsHosts { get; }

        public VpnProtocol VpnProtocol { get; }

        public string UserName { get; }

        public SecureString Password { get; }
        public VpnCredentials[] VpnConnectionCredentials { get; }

        public VpnConnectionSettings(ServerDescription serverDescription, string[] dnsHosts, 
            VpnProtocol vpnProtocol, VpnCredentials[] vpnConnectionCredentials, string userName, SecureString password)
        {
            ServerDescription = serverDescription;
            DnsHosts = dnsHosts;
            VpnProtocol = vpnProtocol;
            VpnConnectionCredentials = vpnConnectionCredentials;
            UserName = userName;
            Password = password;
        }
    }
}
