/*
 * Starts VPN connections from a server id, a server name, a group name, quick connect or a recent
 * entry, using either a jump-list or an in-app source. Each entry point first looks up its target
 * and does nothing when nothing matches, except that jump-list recent attempts still report a
 * click. Found targets are recorded as the recent name through the UI connection before
 * connecting. Analytics and click notifications go out on the messaging bus. The connection intent
 * type is written to settings only after the awaited connect returns, so an exception during
 * connect leaves the previous intent saved.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.RecentsServers;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Core.Extensions;
using UiConnectionClickNotification = LorbeRel.Core.Models.Notifications.UiConnectionClickNotification;
using Country = LorbeRel.Application.Core.Services.Servers.Country;
using City = LorbeRel.Application.Core.Services.Servers.City;

namespace LorbeRel.Application.Core.Services.AutoConnect
{
    public class ConnectToServerCommand
    {
        /// <summary>
        /// Read through Value() at each call rather than once in the constructor, so every connect
        /// uses whatever server list is current at that moment.
        /// </summary>
        private readonly Current<IServers> _servers;
        /// <summary>
        /// Supplies the Connect delegate that quick connect and recent quick connect both hand to
        /// the UI connection.
        /// </summary>
        private readonly Current<IServerGroup> _standardServers;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IServerGroups _groups;
        private readonly IAppSettingsManager _settings;
        private readonly IMessagingBus _messagingBus;
        private readonly IRecents _recents;

        public ConnectToServerCommand(
            Current<IServers> servers,
            Current<IServerGroup> standardServers,
            IServerGroups groups,
            IAppSettingsManager settings,
            IMessagingBus messagingBus,
            IUiVpnConnection uiVpnConnection,
            IRecents recents)
        {
            _servers = servers;
            _standardServers = standardServers;
            _groups = groups;
            _settings = settings;
            _messagingBus = messagingBus;
            _uiVpnConnection = uiVpnConnection;
            _recents = recents;
        }

        public async Task Connect(int serverId, bool isJumplistAttempt)
        {
            var servers = await _servers.Value().Servers();
            // Matches on the described Id; when no server has that id the method returns without
            // raising events or changing settings.
            var server = servers.FirstOrDefault(s => s.Describe().Id == serverId);
            if (server != null)
            {
                var description = server.Describe();
                // The intent notification is raised before connecting, so it is sent even if the
                // connect later fails; the jump-list flag chooses which of two source values is
                // reported.
                _messagingBus.RaiseEvent(new DirectToServerConnectionIntentNotification(
                    description,
                    "619rxyo309",
                    _settings.Get().VpnProtocol.GetAnalyticsDescription(),
                    description?.Category().GetAnalyticsDescription(),
                    AnalyticsParameters.FormatServerName(description?.DomainName),
                    isJumplistAttempt ? "870uioi332" : "463iyaj234",
                    _settings.Get().VpnProtocol.GetProtocolTechnologyAnalyticsDescription()));
                // A null description name is replaced by an empty string before it is recorded as
                // the recent name.
                await _uiVpnConnection.ChangeRecentName(description?.Name ?? string.Empty);
                await server.Connect();
                _settings.Save(s => s.ConnectionIntentType = ConnectionIntentType.Server);
            }
        }

        public async Task ConnectByServerName(string serverName, bool isJumplistAttempt)
        {
            var servers = await _servers.Value().Servers();
            // Matching ignores case using the invariant culture, so "de#1" and "DE#1" find the
            // same server.
            var server = servers.FirstOrDefault(s => s.Describe().Name.Equals(serverName, StringComparison.InvariantCultureIgnoreCase));
            if (server != null)
            {
                var description = server.Describe();
                _messagingBus.RaiseEvent(new DirectToServerConnectionIntentNotification(
                    description,
                    "619rxyo309",
                    _settings.Get().VpnProtocol.GetAnalyticsDescription(),
                    description?.Category().GetAnalyticsDescription(),
                    AnalyticsParameters.FormatServerName(description?.DomainName),
                    isJumplistAttempt ? "870uioi332" : "463iyaj234",
                    _settings.Get().VpnProtocol.GetProtocolTechnologyAnalyticsDescription()));
                // Records the caller's spelling of the name rather than the server's own Name, so
                // the stored recent name can differ in case.
                await _uiVpnConnection.ChangeRecentName(serverName);
                await server.Connect();
                _settings.Save(s => s.ConnectionIntentType = ConnectionIntentType.Server);
            }
        }

        public async Task Connect(string groupName, bool isJumplistAttempt)
        {
            var serverGroups = await _groups.Groups();
            // The first lookup compares group names case-insensitively.
            var group = serverGroups.FirstOrDefault(g => g.Name.Equals(groupName, StringComparison.InvariantCultureIgnoreCase));
            if (group == null)
            {
                // The fallback fetches the groups again and searches only City groups, comparing
                // ToRegionDisplayName() with == so this match is case-sensitive.
                var refetchedServerGroups = await _groups.Groups();
                group = refetchedServerGroups.OfType<City>().FirstOrDefault(g => g.ToRegionDisplayName() == groupName);
            }

            if (group != null)
            {
                _messagingBus.RaiseEvent(new UiConnectionClickNotification(isJumplistAttempt ? "870uioi332" : "463iyaj234", "619rxyo309"));
                await _uiVpnConnection.ChangeRecentName(groupName);
                await group.Connect();
                string name = null;
                // The intent type follows the group's runtime type: Country, then City, and
                // anything else is treated as a category.
                if (group is Country)
                {
                    _settings.Save(s => s.ConnectionIntentType = ConnectionIntentType.Country);
                    name = "connect_to_country";
                }
                else if (group is City)
                {
                    _settings.Save(s => s.ConnectionIntentType = ConnectionIntentType.City);
                    name = "connect_to_city";
                }
                else
                {
                    _settings.Save(s => s.ConnectionIntentType = ConnectionIntentType.Category);
                    // Category intents also store the query's ServerGroup so the same category can
                    // be rebuilt later; it is written in a second, separate Save call.
                    _settings.Save(s => s.ConnectionIntentGroup = group.Query().ServerGroup);
                    name = "connect_to_category";
                }

                if (isJumplistAttempt)
                {
                    _messagingBus.RaiseEvent(new UiConnectionClickedNotification("jump_list", name));
                }
            }
        }

        public async Task Connect(bool isJumplistAttempt, bool isAutoConnectAttempt = false, bool isJumpListRecent = false)
        {
            // Auto-connect attempts skip the click notification, so automatic connects are not
            // reported as user clicks.
            if (!isAutoConnectAttempt)
            {
                _messagingBus.RaiseEvent(new UiConnectionClickNotification(isJumplistAttempt ? "239wwft840" : "463iyaj234", "619rxyo309"));
            }
            if (isJumpListRecent)
            {
                // Recent quick connect labels the attempt with the quick-connect translation and,
                // unlike the other branch, leaves the saved intent type unchanged.
                await _uiVpnConnection.ConnectToRecent(_standardServers.Value().Connect, Resources.Properties.Translations.QuickConnectText);
            }
            else
            {
                await _uiVpnConnection.ConnectToQuickConnect(_standardServers.Value().Connect);
                _settings.Save(s => s.ConnectionIntentType = ConnectionIntentType.QuickConnect);
            }
            // This event is raised only for jump-list attempts.
            if (isJumplistAttempt)
            {
                _messagingBus.RaiseEvent(new UiConnectionClickedNotification("jump_list", "quick_connect"));
            }
        }

        public async Task ConnectToRecent(string serverName, bool isJumplistAttempt)
        {
            var servers = await _recents.Get();
            // Recent names are matched with ==, so this lookup is case-sensitive and ordinal.
            var peer = servers.FirstOrDefault(x => x.Name == serverName);
            if (peer != null)
            {
                await _uiVpnConnection.ChangeRecentName(serverName);
                await peer.Connect();
            }
           
            // Runs whether or not a recent peer was found, so a jump-list click is reported even
            // when no connection starts.
            if (isJumplistAttempt)
            {
                _messagingBus.RaiseEvent(new UiConnectionClickedNotification("jump_list", "connect_to_peer"));
            }
        }
    }
}
