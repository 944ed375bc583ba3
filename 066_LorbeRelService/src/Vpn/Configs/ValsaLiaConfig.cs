/*
 * Builds a tunnel configuration text for a connection. The config provider supplies the keys and
 * the adapter address. DNS servers come from the connection, or from the resolver list when it has
 * none.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Core.Vpn;

namespace LorbeRel.Service.Vpn.Configs
{
    public class ValsaLiaConfig : IVpnConfig
    {
        private readonly ITalbeZoHosts _dnsHosts;
        private readonly ValsaLiaConfigProvider _configProvider;

        public string AdapterDescription => Consts.ValsaliaAdapterName;

        public string AdapterName => Consts.ValsaliaAdapterName;

        public VpnTechnology VpnTechnology => VpnTechnology.ValsaLia;

        public ValsaLiaConfig(ITalbeZoHosts dnsHosts, ValsaLiaConfigProvider configProvider)
        {
            _dnsHosts = dnsHosts;
            _configProvider = configProvider;
        }

        public async Task<string> Build(VpnConnectionProxy connection, MeshnetState meshnetState)
        {
            var privateKey = await _configProvider.GetPrivateKey(connection, meshnetState);
            var publicKey = _configProvider.GetPublicKey(connection);
            var dnsHosts = await GetUpdatedDnsHosts(connection);
            var adapterAddress = _configProvider.GetAdapterAddress(meshnetState);
            // Exit-node connections leave this line blank with no Endpoint entry. Any other
            // connection pairs the server IP with a fixed port.
            var endpoint = connection.ExitNode ? "" : $"Endpoint = {connection.ServerIp}:51820";

            return $@"[Interface]
                PrivateKey = {privateKey}
                Address = {adapterAddress}
                DNS = {dnsHosts}

                [Peer]
                PublicKey = {publicKey}
                AllowedIPs = 0.0.0.0/0
                {endpoint}
                PersistentKeepalive = 25";
        }

        private async Task<string> GetUpdatedDnsHosts(VpnConnectionProxy connection)
        {
            if (connection.DnsHosts.Any())
            {
                return string.Join(", ", connection.DnsHosts);
            }

            var dnsHosts = (await _dnsHosts.Addresses())
                .Select(x => IPAddress.Parse(x).MapToIPv4().ToString())
                .ToArray();

            return string.Join(", ", dnsHosts);
        }
    }
}
