/*
 * Builds the settings for one VPN connection from a server description. It picks the protocol and
 * extends the server's credentials for that protocol and the current user. It then chooses DNS
 * addresses and packs these with the user's VPN username and password. Exit-node servers get the
 * meshnet DNS hosts instead of the regular ones.
 */
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Infrastructure.Vpn
{
    public class VpnConnectionSettingsProvider : IVpnConnectionSettingsProvider
    {
        private readonly IConnectionConfigFacade _connectionConfig;
        private readonly CurrentUser _currentUser;
        private readonly IDnsHosts _dnsHosts;
        private readonly IMeshnetDnsHosts _meshnetDnsHosts;

        public VpnConnectionSettingsProvider(IConnectionConfigFacade connectionConfig, CurrentUser currentUser,
            IDnsHosts dnsHosts, IMeshnetDnsHosts meshnetDnsHosts)
        {
            _connectionConfig = connectionConfig;
            _currentUser = currentUser;
            _dnsHosts = dnsHosts;
            _meshnetDnsHosts = meshnetDnsHosts;
        }

        /// <summary>
        /// When no protocol is passed, the one the settings' protocol choice stored is used, so the
        /// Value reads below never see null.
        /// </summary>
        public async Task<VpnConnectionSettings> CreateVpnConnectionSettings(ServerDescription serverDescription,
            VpnProtocol? vpnProtocol = null)
        {
            vpnProtocol ??= await _connectionConfig.GetVpnProtocol();
            // ToList makes a new list, so the server description's own sequence is left as it is.
            var vpnCredentials = serverDescription.ServerConnectRelatedInfo.VpnCredentials.ToList();

            // The extended list replaces the copy and becomes the credentials array of the
            // settings.
            vpnCredentials = vpnCredentials.AddCredentials(vpnProtocol.Value, _currentUser);
            var dnsHosts = _dnsHosts;
            if (serverDescription.ServerConnectRelatedInfo.IsExitNode)
            {
                dnsHosts = _meshnetDnsHosts;
            }
            
            // Addresses are read at each call, so every settings object gets the DNS list current
            // when it was built.
            string[] resultDns = (await dnsHosts.Addresses()).ToArray();
            // Username and password come from the current user, not from the server's credentials.
            var settings = new VpnConnectionSettings(serverDescription, resultDns,
                vpnProtocol.Value, vpnCredentials.ToArray(), _currentUser.User().VpnCredentials.Username,
                _currentUser.User().VpnCredentials.Password);
            return settings;
        }
    }
}
