using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Servers;

namespace LorbeRel.Application.Core.Services.Servers
{
    /// <summary>
    /// Decorator over another IServers source; the inner list is fetched on every call.
    /// </summary>
    [System.Obsolete("Connection flow rework")]
    public class FilteredByProtocolServers : IServers
    {
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IServers _servers;

        public FilteredByProtocolServers(
            IServers servers, IAppSettingsManager appSettingsManager)
        {
            _servers = servers;
            _appSettingsManager = appSettingsManager;
        }

        public async Task<IServer[]> Servers()
        {
            // Settings are read once per call, so a change mid-fetch applies on the next call.
            var isObfuscationEnabled = _appSettingsManager.IsObfuscationVpnProtocolEnabled();
            var protocol = _appSettingsManager.Get().VpnProtocol;

            return (await _servers.Servers())
                .Where(s =>
                    s.Describe().IsObfuscatedServer() == isObfuscationEnabled &&
                    s.Describe().IsOfProtocol(protocol))
                .ToArray();
        }
    }
}
