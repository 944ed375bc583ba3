/*
 * Returns the cached, ordered list of servers for the VPN protocol currently chosen in the app
 * settings. It builds a server query from that protocol and passes it to the injected server
 * picker.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Core.Services.Servers
{
    public class AllServers : IServers
    {
        private readonly IServerPicker _servers;
        private readonly IAppSettingsManager _appSettingsManager;

        public AllServers(IServerPicker servers, IAppSettingsManager appSettingsManager)
        {
            _servers = servers;
            _appSettingsManager = appSettingsManager;
        }

        public Task<ServerDescription[]> Servers()
        {
            // The settings are read on every call, so a protocol change applies to the next
            // request.
            var query = new VpnServerQuery(_appSettingsManager.Get().VpnProtocol);
            return _servers.CachedServersOrdered(query);
        }
    }
}
