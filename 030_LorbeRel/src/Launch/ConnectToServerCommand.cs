using System;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.RecentsServers;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Launch
{
    /// <summary>
    /// The connect requests that launch arguments carry (command line, jump list), made through the
    /// UI connection. The group's older command of this name (067 Services/AutoConnect) is kept out
    /// of the build: it names server and connection members the current contracts no longer have.
    /// An unknown server id, server name or group name connects to nothing.
    /// </summary>
    public class ConnectToServerCommand
    {
        private const string JumpListOrigin = "jump_list";
        private const string LaunchArgsOrigin = "launch_args";

        private readonly IServers _servers;
        private readonly IServerGroups _groups;
        private readonly IRecentsManager _recents;
        private readonly IUiVpnConnection _uiVpnConnection;

        public ConnectToServerCommand(IServers servers, IServerGroups groups, IRecentsManager recents, IUiVpnConnection uiVpnConnection)
        {
            _servers = servers;
            _groups = groups;
            _recents = recents;
            _uiVpnConnection = uiVpnConnection;
        }

        public async Task Connect(int serverId, bool isJumplistAttempt)
        {
            var servers = await _servers.Servers();
            await ConnectToServer(servers.FirstOrDefault(s => s.ServerConnectRelatedInfo.Id == serverId), null);
        }

        /// <summary>
        /// The name match ignores case; the name as passed is kept as the recent name.
        /// </summary>
        public async Task ConnectByServerName(string serverName, bool isJumplistAttempt)
        {
            var servers = await _servers.Servers();
            await ConnectToServer(servers.FirstOrDefault(s => string.Equals(s.ServerConnectRelatedInfo.Name, serverName, StringComparison.InvariantCultureIgnoreCase)), serverName);
        }

        /// <summary>
        /// Country, city or category group by name, ignoring case.
        /// </summary>
        public async Task Connect(string groupName, bool isJumplistAttempt)
        {
            var groups = await _groups.Groups();
            var group = groups.FirstOrDefault(g => string.Equals(g.Name, groupName, StringComparison.InvariantCultureIgnoreCase));
            if (group != null)
            {
                await _uiVpnConnection.Connect(new UiConnectParameters { Query = group.Query(), RecentName = groupName });
            }
        }

        /// <summary>
        /// Quick connect, or the latest recent connection for the jump list's recent entry (quick
        /// connect when there is none). The recents are the current manager's (011 RecentsManager,
        /// latest first); 067's older Recents, which built IRecent entries, is kept out.
        /// </summary>
        public async Task Connect(bool isJumplistAttempt, bool isAutoConnectAttempt = false, bool isJumpListRecent = false)
        {
            var recent = isJumpListRecent ? (await _recents.GetRecents()).FirstOrDefault() : null;
            if (recent?.UiConnectParameters != null)
            {
                await _uiVpnConnection.Connect(recent.UiConnectParameters);
                return;
            }

            await _uiVpnConnection.QuickConnectAsync(isJumplistAttempt ? JumpListOrigin : LaunchArgsOrigin);
        }

        private Task ConnectToServer(ServerDescription server, string recentName)
        {
            if (server == null)
            {
                return Task.CompletedTask;
            }

            return _uiVpnConnection.Connect(new UiConnectParameters
            {
                Query = new VpnServerQueryBuilder().InSpecificServer(server.ServerConnectRelatedInfo.Id).Build(),
                DirectServerToConnect = server,
                RecentName = recentName ?? server.ServerConnectRelatedInfo.Name
            });
        }
    }
}
