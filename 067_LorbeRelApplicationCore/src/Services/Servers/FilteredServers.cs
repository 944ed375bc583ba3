/*
 * Connects the VPN to the best server matching a filter built from settings and, depending on the
 * entry point, a country, city, server group or specific server id. Each route builds a query,
 * signals that a server search is under way, asks the server picker for the best match and hands
 * the result to one shared Connect(IServer). That method remembers the chosen server for
 * Disconnect and connects it, or, when nothing was found, clears the snooze-resume flag and runs a
 * single fallback pass with the default group filter. ConnectByIntent maps a stored intent type
 * onto one of these routes and returns it as a deferred call.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Logging;

namespace LorbeRel.Application.Core.Services.Servers
{
    [Obsolete("Connection flow refactoring")]
    public class FilteredServers : IFilteredConnectable
    {
        private readonly IServerPicker _serverPicker;
        private readonly IAppSettingsManager _settingsManager;
        private readonly IServers _servers;
        private readonly IMessagingBus _messagingBus;
        private readonly IEventFacade _eventFacade;
        private readonly IVpnConnection _vpnConnection;

        protected readonly Logging.Abstractions.ILog Log = LogProvider.GetCurrentClassLogger();
        
        private IServer _server;

        public FilteredServers(IServerPicker serverPicker, IAppSettingsManager settingsManager, IServers servers,
            IMessagingBus messagingBus, IEventFacade eventFacade, IVpnConnection vpnConnection)
        {
            _serverPicker = serverPicker;
            _settingsManager = settingsManager;
            _servers = servers;
            _messagingBus = messagingBus;
            _eventFacade = eventFacade;
            _vpnConnection = vpnConnection;
        }

        public async Task Connect()
        {
            await Connect(false);
        }

        /// <summary>
        /// With fallback false this is the plain default route; with fallback true it is the retry
        /// started by Connect(IServer) after an empty result, and only the first case forwards a
        /// null result, which keeps the retry to a single pass.
        /// </summary>
        private async Task Connect(bool fallback)
        {
            var protocol = _settingsManager.Get().VpnProtocol;

            // Core exceptions thrown while searching are caught and dropped, so the returned task
            // completes normally.
            try
            {
                await _messagingBus.RaiseEvent(
                            new UiConnectionClickNotification("929nvif186", "791nwic138", null)
                );

                SettingsDto settings = _settingsManager.Get();
                var queryBuilder = new VpnServerQueryBuilder().
                    OfServerGroup(protocol.IsObfuscated() ? ServerGroup.Obfuscated : ServerGroup.Standard).
                    OfVpnProtocol(settings.VpnProtocol);

                await _vpnConnection.ToggleFindingServer();
                var foundServer = await _serverPicker.PickBestServer(queryBuilder.Build());

                if (fallback)
                {
                    _settingsManager.Save(s => s.WasSnoozeResumePreferenceValid = false);
                }
                // A null result is forwarded only on the first pass, where Connect(IServer) turns
                // it into the fallback; a found server is connected on either pass.
                if (foundServer != null || !fallback)
                {
                    await Connect(foundServer);
                }
            }
            catch (LorbeRelCoreException) { }
        }

        public Task Disconnect()
        {
            return _server.Disconnect();
        }

        private async Task Connect(IServer server)
        {
            // WVPN-5728 - Invalidate snooze val when we cannot find a server for the specific filter
            if (server != null)
            {
                _server = server;
                try
                {
                    // Any exception that escapes the wrapped connect attempt is logged and not
                    // rethrown, so failures to connect never reach the caller of this method.
                    await _eventFacade.PublishOnConnectionError(async () => await server.Connect());
                }
                catch (Exception e)
                {
                    Log.Error("Error while connecting to filtered server", e);
                }
            }
            else
            {
                _settingsManager.Save(s => s.WasSnoozeResumePreferenceValid = false);
                // If the fallback query also returns null, the fallback pass stops there without
                // retrying again.
                await Connect(true);
            }
        }

        private async Task Connect(int id, FilteredServersArgs eventArgs)
        {
            var servers = await _servers.Servers();
            var protocol = _settingsManager.Get().VpnProtocol;
            // The server must match both the id and the currently selected protocol; otherwise
            // server stays null and the call below falls back like an empty search.
            var server = servers.FirstOrDefault(x => x.Describe().Id == id && x.Describe().IsOfProtocol(protocol));
            if (server != null)
            {
                ServerDescription serverDescription = server.Describe();
                _messagingBus.RaiseEvent(
                    new DirectToServerConnectionIntentNotification(
                        serverDescription: serverDescription,
                        autoParam: eventArgs.AutoParam,
                        protocol: _settingsManager.Get().VpnProtocol.GetAnalyticsDescription(),
                        serverType: serverDescription?.Category().GetAnalyticsDescription(),
                        serverName: AnalyticsParameters.FormatServerName(serverDescription?.DomainName),
                        serverRegion: string.Empty,
                        vpnProtocolTechnology: _settingsManager.Get().VpnProtocol.GetProtocolTechnologyAnalyticsDescription()
                    )
                );
            }
            // Runs whether or not a server was found, and the intent type is saved only after the
            // connect attempt returns.
            await Connect(server);
            _settingsManager.Save(s => s.ConnectionIntentType = ConnectionIntentType.DoubleClickConnect);
        }

        private async Task Connect(ServerGroup group, int countryId = 0)
        {
            try
            {
                SettingsDto settings = _settingsManager.Get();
                var build = new VpnServerQueryBuilder().
                    OfServerGroup(group).
                    OfVpnProtocol(settings.VpnProtocol);

                // An id of 0 or below leaves the country filter off, which is what ConnectByIntent
                // passes when there is no current server.
                if (countryId > 0)
                {
                    build.InCountry(countryId);
                }

                await _vpnConnection.ToggleFindingServer();
                var foundServer = await _serverPicker.PickBestServer(build.Build());
                await Connect(foundServer);
            }
            catch (LorbeRelCoreException) { }
        }

        /// <summary>
        /// Either id at 0 leaves that filter off. Example: countryId 5 and cityId 0 search country
        /// 5 in any city; if nothing is found, the fallback search drops the country filter as
        /// well.
        /// </summary>
        public async Task Connect(int countryId, int cityId)
        {
            var protocol = _settingsManager.Get().VpnProtocol;

            try
            {
                SettingsDto settings = _settingsManager.Get();
                // For country-specific intents, we must respect the UI-assigned group type.
                // Use Obfuscated for obfuscated protocols, Standard for everything else
                var queryBuilder = new VpnServerQueryBuilder().
                    OfServerGroup(protocol.IsObfuscated() ? ServerGroup.Obfuscated : ServerGroup.Standard).
                    OfVpnProtocol(settings.VpnProtocol);

                if (countryId > 0)
                {
                    queryBuilder.InCountry(countryId);
                }
                if (cityId > 0)
                {
                    queryBuilder.InCity(cityId);
                }

                await _vpnConnection.ToggleFindingServer();
                var foundServer = await _serverPicker.PickBestServer(queryBuilder.Build());
                await Connect(foundServer);
            }
            catch (LorbeRelCoreException) { }
        }

        public async Task<Func<Task>> ConnectByIntent<T>(ConnectionIntentType connectionIntentType, ConnectionDescription currentServer) where T : FilteredServersArgs, new()
        {
            // The args object is created when the intent is resolved, but only the
            // DoubleClickConnect route uses it.
            var eventArgs = new T();
            switch (connectionIntentType)
            {
                case ConnectionIntentType.QuickConnect:
                    // Resolves to the ServerGroup overload with countryId 0; the group is read
                    // from settings when the returned function runs, not when ConnectByIntent is
                    // called.
                    return () => Connect(_settingsManager.Get().ConnectionIntentGroup);
                case ConnectionIntentType.CategoryConnect:
                    return () => Connect(_settingsManager.Get().ConnectionIntentGroup, currentServer?.CountryId ?? 0);
                case ConnectionIntentType.CountryConnect:
                    return () => Connect(currentServer?.CountryId ?? 0, 0);
                case ConnectionIntentType.CityConnect:
                    return () => Connect(currentServer?.CountryId ?? 0, currentServer?.CityId ?? 0);
                case ConnectionIntentType.DoubleClickConnect:
                    // Resolves to the private id overload; a missing current server gives id 0.
                    return () => Connect(currentServer?.Id ?? 0, eventArgs);
                default:
                    return () => Connect();
            }
        }
    }
}
