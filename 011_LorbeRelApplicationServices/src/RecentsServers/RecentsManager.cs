/*
 * Keeps a bounded in-memory history of VPN connections, saves it through the recent-servers config
 * store, and publishes RecentsUpdated events carrying display-ready entries. At startup it removes
 * P2P entries from the stored settings, loads what remains into the cache, and publishes. A
 * Connected state change that is not a retry becomes a StoredRecent, which is added to the cache,
 * saved, then published. A server list update recomputes two sets of hidden server ids and
 * publishes only if either set changed; a meshnet peer update simply republishes. Publishing takes
 * _refreshLock, snapshots the cache under _lock, filters it, appends the popular countries, and
 * resolves each entry against the server store.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Services;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Services.Common;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.RecentsServers;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Messages.RecentsServers;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LorbeRel.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Messages.Meshnet;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.Services.RecentsServers
{
    public class RecentsManager : IRecentsManager, IAfterStartup, IEventHandler<VpnConnectionStateChanged>,
        IEventHandler<UpdateServers>, IEventHandler<MeshnetPeersUpdated>
    {
        /// <summary>
        /// Popular countries that are always appended to the end of the recents list.
        /// </summary>
        private static readonly int[] _popularCountries = {
            228,
            227,
            38,
            81,
            74
        };

        private readonly IExitNodesServers _exitNodesServers;
        private readonly IEventFacade _eventFacade;
        private readonly IServerPicker _servers;
        private readonly IServerStore _serverStore;
        private readonly ICachedServers _cachedServers;
        private readonly IDeveloperAnalytics _developerAnalytics;
        private readonly IRecentServersConfigStore _recentServersConfig;
        private readonly IConnectionConfigFacade _connectionFlowConfigStore;
        private readonly ILogger<RecentsManager> _logger;
        /// <summary>
        /// Created with capacity 15 in the constructor. Snapshots read it through Reverse(), so the
        /// entry added last comes first in the published list.
        /// </summary>
        private readonly LorbeRel.Core.Models.RecentsServers.CyclicQueue<StoredRecent> _cachedRecents;
        /// <summary>
        /// Server ids of DedicatedIp or DedicatedIpCity cached recents that were absent from the
        /// last server list. RefreshMissingServerIds replaces its contents, and
        /// SnapshotStoredRecents hides the matching entries.
        /// </summary>
        private readonly HashSet<int> _missingServerIds;
        private readonly HashSet<int> _obfuscatedIncompatibleServerIds;
        /// <summary>
        /// Guards _cachedRecents, both id sets and _lastVpnState. Where both locks are taken,
        /// _refreshLock is always acquired first, both in the UpdateServers handler and in
        /// NotifyOfRecentsUpdate.
        /// </summary>
        private readonly AsyncLock _lock;
        // Serializes the snapshot-resolve-publish sequence so updates are published in order.
        private readonly AsyncLock _refreshLock;
        /// <summary>
        /// The state from the previous VpnConnectionStateChanged, sent as PreviousVpnState in
        /// analytics; null until the first notification arrives.
        /// </summary>
        private VpnState? _lastVpnState;

        public RecentsManager(IExitNodesServers exitNodesServers, IEventFacade eventFacade, IServerPicker servers,
            IServerStore serverStore, ICachedServers cachedServers, IDeveloperAnalytics developerAnalytics,
            IRecentServersConfigStore recentServersConfig, IConnectionConfigFacade connectionFlowConfigStore,
            ILogger<RecentsManager> logger)
        {
            _exitNodesServers = exitNodesServers;
            _eventFacade = eventFacade;
            _servers = servers;
            _serverStore = serverStore;
            _cachedServers = cachedServers;
            _developerAnalytics = developerAnalytics;
            _recentServersConfig = recentServersConfig;
            _connectionFlowConfigStore = connectionFlowConfigStore;
            _logger = logger;
            _cachedRecents = new LorbeRel.Core.Models.RecentsServers.CyclicQueue<StoredRecent>(15);
            _missingServerIds = new HashSet<int>();
            _obfuscatedIncompatibleServerIds = new HashSet<int>();
            _lock = new AsyncLock();
            _refreshLock = new AsyncLock();
        }

        public async Task OnAfterStartup()
        {
            // Holding _lock while the settings are rewritten and the cache is filled means the
            // connection handler cannot add to the cache before the stored history has loaded.
            using (await _lock.LockAsync(default))
            {
                await DeleteP2PFromSettings();
                // This read comes after DeleteP2PFromSettings has written the filtered list, so
                // P2P entries never reach the cache. A null result from the store is treated as an
                // empty history.
                StoredRecent[] recents = await _recentServersConfig.GetRecents() ?? [];
                _cachedRecents.AddRange(recents);
            }

            // Called after the using block ends, because the snapshot inside NotifyOfRecentsUpdate
            // acquires _lock itself.
            await NotifyOfRecentsUpdate().ConfigureAwait(false);
        }

        public async Task Handle(VpnConnectionStateChanged notification, CancellationToken token)
        {
            using (await _lock.LockAsync(token))
            {
                // The state is recorded before the early returns, so every notification updates
                // _lastVpnState, not only stored ones; for example, Connecting followed by
                // Connected reports Connecting as the previous state.
                var previousState = _lastVpnState;
                _lastVpnState = notification.State.State;

                // Only Connected states are stored. A retry connection is skipped, while null
                // ConnectionParameters counts as not a retry.
                if (notification.State.State != VpnState.Connected ||
                    notification.State.ConnectionParameters?.Retry == true)
                {
                    return;
                }

                var connectionProtocol = await _connectionFlowConfigStore.GetConnectionProtocol().ConfigureAwait(false);
                var storedRecent = ConvertConnectionStateToStoredRecent(notification.State, previousState, connectionProtocol);
                if (storedRecent == null)
                {
                    return;
                }

                // The whole cache is persisted as an array after each addition, so the stored list
                // mirrors the queue contents.
                _cachedRecents.Add(storedRecent);
                await _recentServersConfig.SetRecents([.. _cachedRecents]);
            }

            // Publishing happens after _lock is released, since the snapshot step needs that lock
            // again.
            await NotifyOfRecentsUpdate(token).ConfigureAwait(false);
        }

        public async Task Handle(MeshnetPeersUpdated notification, CancellationToken ct)
        {
            _logger.LogInformation("Handling MeshnetPeersUpdated from RecentsManager");
            // No cached state changes here; the current list is re-resolved against the stores and
            // republished.
            await NotifyOfRecentsUpdate(ct).ConfigureAwait(false);
        }

        public async Task Handle(UpdateServers notification, CancellationToken cancellationToken)
        {
            bool missingServerIdsChanged;
            bool obfuscatedIncompatibleServerIdsChanged;
            // The server list is fetched while holding _refreshLock but before taking _lock, so a
            // slow fetch does not block the connection handler. A publish already in progress
            // cannot snapshot between the two refreshes.
            using (await _refreshLock.LockAsync(cancellationToken).ConfigureAwait(false))
            {
                var servers = await _cachedServers.Servers().ConfigureAwait(false);

                using (await _lock.LockAsync(cancellationToken).ConfigureAwait(false))
                {
                    // Both refreshes always run, even when the first one reports a change, so both
                    // sets match the same server list.
                    missingServerIdsChanged = RefreshMissingServerIds(servers);
                    obfuscatedIncompatibleServerIdsChanged = RefreshObfuscatedIncompatibleServerIds(servers);
                }
            }

            // Runs after _refreshLock has been released, because NotifyOfRecentsUpdate acquires it
            // again.
            if (missingServerIdsChanged || obfuscatedIncompatibleServerIdsChanged)
            {
                await NotifyOfRecentsUpdate(cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Performs the same snapshot and resolve as a publish, but without _refreshLock and
        /// without raising an event.
        /// </summary>
        public async Task<Recent[]> GetRecents()
        {
            var snapshotStoredRecentsTask = SnapshotStoredRecents();
            StoredRecent[] storedRecents = await snapshotStoredRecentsTask.ConfigureAwait(false);
            return await ResolveRecents(storedRecents).ConfigureAwait(false);
        }

        /// <summary>
        /// Always writes the list back, even when no P2P entries were removed.
        /// </summary>
        private async Task DeleteP2PFromSettings()
        {
            StoredRecent[] cachedRecentWithoutP2P = (await _recentServersConfig.GetRecents() ??
                []).Where(q => q.Group != ServerGroup.P2P).ToArray();
            await _recentServersConfig.SetRecents(cachedRecentWithoutP2P);
        }

        private async Task<StoredRecent[]> SnapshotStoredRecents(CancellationToken token = default)
        {
            using (await _lock.LockAsync(token).ConfigureAwait(false))
            {
                // Entries without a CountryId are dropped here, as are those whose server is
                // missing or incompatible. Such entries stay in the cache, so they reappear once a
                // later server update clears their ids.
                List<StoredRecent> storedRecents = [.. _cachedRecents.Reverse()
                    .Where(r => r.CountryId.HasValue
                        && !HasMissingServer(r)
                        && !IsObfuscatedIncompatible(r))];

                // Popular countries are appended in array order after the history. Each one is
                // skipped when Contains, using StoredRecent equality, finds a matching value built
                // by MapPopularCountryToStoredRecent. For example, 3 surviving recents with no
                // match give 8 entries.
                foreach (var countryID in _popularCountries)
                {
                    var recent = MapPopularCountryToStoredRecent(countryID);
                    if (!storedRecents.Contains(recent))
                    {
                        storedRecents.Add(recent);
                    }
                }

                return storedRecents.ToArray();
            }
        }

        private async Task<Recent[]> ResolveRecents(StoredRecent[] recents)
        {
            if (recents.Length == 0)
            {
                return [];
            }

            var recentConnectParameters = new List<Recent>(recents.Length);
            // Countries are cached per call by group, so 10 recents spread over 2 groups query the
            // server store for countries only twice.
            var serverGroupToCountries = new Dictionary<ServerGroup, Country[]>();

            foreach (var recent in recents)
            {
                var countriesForCategoryByServerGroup = await GetCountriesOfServerGroup(serverGroupToCountries, recent.Group);
                var recentUiModel = await MapStoredRecentToRecent(recent, countriesForCategoryByServerGroup);
                // Entries that MapStoredRecentToRecent rejects are left out, so the result can be
                // shorter than the snapshot.
                if (recentUiModel != null)
                {
                    recentConnectParameters.Add(recentUiModel);
                }
            }

            return recentConnectParameters.ToArray();
        }

        private async ValueTask<Country[]> GetCountriesOfServerGroup(Dictionary<ServerGroup, Country[]> serverGroupToCountries, ServerGroup group)
        {
            if (serverGroupToCountries.TryGetValue(group, out Country[] value))
            {
                return value;
            }

            value = await _serverStore.GetCountriesForCategoryByServerGroup(group);
            serverGroupToCountries[group] = value;

            return value;
        }

        private StoredRecent? ConvertConnectionStateToStoredRecent(VpnConnectionState state, VpnState? previousState, ConnectionProtocol connectionProtocol)
        {
            // Missing parameters fall back to the default ConnectionType. BackButton connections
            // are never stored.
            var connectionType = state.ConnectionParameters?.ConnectionType ?? default;
            if (connectionType == ConnectionType.BackButton)
            {
                return null;
            }

            var type = RecentsMapper.Map(connectionType);
            // Without connection parameters the group is Unknown. The warning below records that
            // such entries are still stored.
            var group = state.ConnectionParameters?.GetConnectionServerGroup(connectionProtocol) ?? ServerGroup.Unknown;
            // The country comes from the server actually connected to, not from the query; with no
            // active server it is null, and the snapshot then hides the entry.
            var countryId = state.ActiveServer?.MetaData.CountryId;
            // When a city was requested and a server is active, store the city of the server actually landed on.
            var cityId = StoredCityId(state);
            // A server id is stored only when the connection targeted a direct server.
            var serverId = state.ConnectionParameters?.DirectServerToConnect?.ServerConnectRelatedInfo.Id;

            if (state.ConnectionParameters == null)
            {
                _logger.LogWarning(
                    "Storing recent without connection parameters; server group falls back to {group} and will not resolve. VpnState: {state}, countryId: {countryId}, hasActiveServer: {hasActiveServer}",
                    ServerGroup.Unknown,
                    state.State,
                    countryId,
                    state.ActiveServer != null);
            }

            // The first pass reclassifies by group and city. Guarded arms must precede the plain
            // Standard arm. For example, Standard in DoubleVpn becomes Specialty, Standard with a
            // city becomes City, City in OneTimePasswords becomes SpecialtyCity, and Specific
            // always becomes Specialty.
            type = type switch
            {
                RecentType.Standard when IsSpecialtyLocationGroup(group) => RecentType.Specialty,
                RecentType.Standard => cityId.HasValue
                    ? RecentType.City
                    : RecentType.Country,
                RecentType.Country when IsSpecialtyLocationGroup(group) => RecentType.Specialty,
                RecentType.City when IsSpecialtyLocationGroup(group) => RecentType.SpecialtyCity,
                RecentType.DedicatedIp when group == ServerGroup.Obfuscated => RecentType.DedicatedIpCity,
                RecentType.Specific => RecentType.Specialty,
                _ => type
            };

            // The second pass downgrades city types that have no city id; for example, a
            // mapper-supplied City with a null cityId becomes Country, and SpecialtyCity becomes
            // Specialty.
            type = type switch
            {
                RecentType.SpecialtyCity when !cityId.HasValue => RecentType.Specialty,
                RecentType.City when !cityId.HasValue => RecentType.Country,
                _ => type
            };

            // The analytics calls below have no effect on the returned recent.
            if (group == ServerGroup.Unknown)
            {
                SendAnyGroupRecentStoredAnalytics(state, type, previousState);
            }

            if (IsRequestedLocationMismatch(state))
            {
                SendRecentStoredLocationMismatchAnalytics(state, type, previousState);
            }

            // The recent is built even with a null countryId; such entries stay in the cache but
            // are filtered out of every snapshot.
            return new StoredRecent(type, group, countryId, cityId, serverId);
        }

        /// <summary>
        /// Returns the requested city when there is no active server or no city was requested;
        /// otherwise it returns the landed city. For example, requested 5 and landed 7 gives 7. A
        /// landed id of 0 or less gives null, which the second type pass turns City into Country.
        /// </summary>
        private static int? StoredCityId(VpnConnectionState state)
        {
            var requestedCityId = state.ConnectionParameters?.Query.CityId;
            if (state.ActiveServer == null || requestedCityId == null)
            {
                return requestedCityId;
            }

            int landedCityId = state.ActiveServer.MetaData.CityId;
            return landedCityId > 0 ? landedCityId : null;
        }

        /// <summary>
        /// A requested country or city that is null never counts as a mismatch; only a set value
        /// that differs from the landed server's metadata does.
        /// </summary>
        private static bool IsRequestedLocationMismatch(VpnConnectionState state)
        {
            if (state.ActiveServer == null || state.ConnectionParameters == null)
            {
                return false;
            }

            var query = state.ConnectionParameters.Query;
            var metaData = state.ActiveServer.MetaData;
            return (query.CountryId != null && query.CountryId != metaData.CountryId)
                || (query.CityId != null && query.CityId != metaData.CityId);
        }

        private static bool IsSpecialtyLocationGroup(ServerGroup group) =>
            group is ServerGroup.Obfuscated or ServerGroup.DoubleVpn or ServerGroup.OneTimePasswords;

        private void SendAnyGroupRecentStoredAnalytics(VpnConnectionState state, RecentType type, VpnState? previousState)
        {
            // Null values are replaced with "null", "none" or -1, so every dictionary value is
            // non-null.
            _developerAnalytics.SendDeveloperAnalyticsEvent(new Dictionary<string, object>
            {
                { "RecentsFlowName", "AnyGroupRecentStored" },
                { "HasConnectionParameters", state.ConnectionParameters != null },
                { "ConnectionType", state.ConnectionParameters?.ConnectionType?.ToString() ?? "null" },
                { "Origin", state.ConnectionParameters?.AnalyticsData?.Origin.ToString() ?? "null" },
                { "AnalyticsSource", state.ConnectionParameters?.AnalyticsData?.AnalyticsSource ?? "null" },
                { "RecentType", type.ToString() },
                { "VpnState", state.State.ToString() },
                { "PreviousVpnState", previousState?.ToString() ?? "none" },
                { "HasActiveServer", state.ActiveServer != null },
                { "CountryId", state.ActiveServer?.MetaData.CountryId ?? -1 },
                { "AppUptimeSeconds", AppUptimeSeconds() }
            });
        }

        private void SendRecentStoredLocationMismatchAnalytics(VpnConnectionState state, RecentType type, VpnState? previousState)
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent(new Dictionary<string, object>
            {
                { "RecentsFlowName", "RecentStoredLocationMismatch" },
                { "ConnectionType", state.ConnectionParameters?.ConnectionType?.ToString() ?? "null" },
                { "Origin", state.ConnectionParameters?.AnalyticsData?.Origin.ToString() ?? "null" },
                { "AnalyticsSource", state.ConnectionParameters?.AnalyticsData?.AnalyticsSource ?? "null" },
                { "RecentType", type.ToString() },
                { "VpnState", state.State.ToString() },
                { "PreviousVpnState", previousState?.ToString() ?? "none" },
                { "RequestedCountryId", state.ConnectionParameters?.Query.CountryId ?? -1 },
                { "RequestedCityId", state.ConnectionParameters?.Query.CityId ?? -1 },
                { "LandedCountryId", state.ActiveServer?.MetaData.CountryId ?? -1 },
                { "LandedCityId", state.ActiveServer?.MetaData.CityId ?? -1 },
                { "AppUptimeSeconds", AppUptimeSeconds() }
            });
        }

        /// <summary>
        /// Uses local wall-clock time minus the process start time, truncated to whole seconds.
        /// </summary>
        private static int AppUptimeSeconds() =>
            (int)(DateTime.Now - System.Diagnostics.Process.GetCurrentProcess().StartTime).TotalSeconds;

        /// <summary>
        /// _refreshLock is held across snapshot, resolve and publish, so concurrent publishes are
        /// issued in lock order. _lock is held only while snapshotting, so store queries during
        /// resolve do not block the connection handler.
        /// </summary>
        private async Task NotifyOfRecentsUpdate(CancellationToken token = default)
        {
            using var refresh = await _refreshLock.LockAsync(token).ConfigureAwait(false);
            StoredRecent[] storedRecents = await SnapshotStoredRecents(token).ConfigureAwait(false);
            Recent[] recents = await ResolveRecents(storedRecents).ConfigureAwait(false);
            _eventFacade.PublishAndForget(new RecentsUpdated(recents));
        }

        private async Task<Recent?> MapStoredRecentToRecent(StoredRecent recent, Country[] countriesForCategoryByServerGroup)
        {
            // Country is a struct, so when no country matches, FirstOrDefault yields
            // default(Country) rather than null, and its CountryName is null.
            var country = countriesForCategoryByServerGroup.FirstOrDefault(c => c.CountryID == recent.CountryId);
            Recent? recentConnectParameters = null;
            City? recentsCity = default(City);
            // A missing CountryId is queried as -1; snapshots already exclude such entries.
            City[]? cityForCategoryByServerGroupAndCountryID = await _serverStore.GetCityForCategoryByServerGroupAndCountryID(
                recent.Group,
                recent.CountryId ?? -1);
            // A stale city id is cleared before primaryCity, the coverage check and the city
            // lookup use the recent.
            recent = ResolveUnknownCityRecentAsCountry(recent, cityForCategoryByServerGroupAndCountryID);
            // A primary city is known only when the country has exactly one city in this group. It
            // supplies the city code and secondary name for Country recents.
            City? primaryCity = cityForCategoryByServerGroupAndCountryID?.Length == 1
                ? cityForCategoryByServerGroupAndCountryID[0]
                : null;

            // Hide an obfuscated location recent whose country is no longer covered.
            if (IsObfuscatedLocationRecentWithoutCoverage(recent, country))
            {
                return null;
            }

            if (recent.CityId != null)
            {
                // recentsCity stays null when the stored city is not in the list.
                recentsCity = cityForCategoryByServerGroupAndCountryID?.FirstOrDefault(c => c.CityId == recent.CityId);
            }

            // Only DedicatedIp, DedicatedIpCity and ExitNode types ever get a server from
            // GetServerDescription; every other type gets null.
            var server = recent.ServerId.HasValue
                ? await GetServerDescription(recent.Type, recent.ServerId.Value)
                : null;

            // Direct-server types whose server can no longer be found are dropped rather than
            // shown without one.
            if ((recent.Type is RecentType.DedicatedIp or RecentType.DedicatedIpCity or RecentType.ExitNode) && server == null)
            {
                return null;
            }

            (var recentName, var recentCountryCode) = GetRecentNameAndCountryCode(recent, country, recentsCity, server);
            var connectionServerNames = GetRecentConnectionServerNames(recent, country, primaryCity, recentsCity, server);
            var primaryServerName = connectionServerNames.PrimaryServerName;
            var secondaryServerName = connectionServerNames.SecondaryServerName;

            // The connect parameters are rebuilt from the stored values, and RecentsMapper
            // converts the recent type back to a ConnectionType.
            UiConnectParameters uiConnectParameters = new()
            {
                Query = new VpnServerQuery(null, recent.Group, recent.CountryId, recent.CityId, recent.ServerId, false),
                DirectServerToConnect = server,
                ConnectionType = RecentsMapper.Map(recent.Type)
            };

            recentConnectParameters = new Recent
            {
                Name = recentName,
                PrimaryServerName = primaryServerName,
                SecondaryServerName = secondaryServerName,
                CountryCode = recentCountryCode,
                CityCode = recent.Type switch
                {
                    RecentType.DedicatedIp => server?.MetaData.CityCode,
                    RecentType.Country => primaryCity?.CityCode,
                    _ => recentsCity?.CityCode
                },
                Type = recent.Type,
                UiConnectParameters = uiConnectParameters
            };

            return recentConnectParameters;
        }

        private StoredRecent ResolveUnknownCityRecentAsCountry(StoredRecent recent, City[]? allCities)
        {
            // Only City and SpecialtyCity recents that have a city id and a non-empty city list
            // are candidates. A null or empty list leaves the recent unchanged.
            var typesThatHavePossibleCityID = recent.Type == RecentType.SpecialtyCity || recent.Type == RecentType.City;
            var reactivateCityDetectionThroughBackend = recent.CityId != null
                && allCities?.Length > 0;

            // allCities is dereferenced only after the previous checks have confirmed it has
            // elements.
            if (!typesThatHavePossibleCityID || !reactivateCityDetectionThroughBackend ||
                allCities!.Any(c => c.CityId == recent.CityId))
            {
                return recent;
            }

            _logger.LogWarning(
                "Recent city {CityId} is not in country {CountryId}; resolving it as a country recent",
                recent.CityId,
                recent.CountryId);
            // For example, a City recent with CityId 9 against cities [3, 4] becomes a Country
            // recent with a null city, while a SpecialtyCity recent becomes Specialty. The group,
            // country and server id are kept.
            var reactivatedRecentType = recent.Type == RecentType.SpecialtyCity
                ? RecentType.Specialty
                : RecentType.Country;
            return new StoredRecent(
                reactivatedRecentType,
                recent.Group,
                recent.CountryId,
                null,
                recent.ServerId);
        }

        private async Task<ServerDescription?> GetServerDescription(RecentType type, int serverId)
        {
            // Dedicated IP types are looked up by id through the server picker. ExitNode searches
            // the exit node list for a matching id, and other types get null.
            switch (type)
            {
                case RecentType.DedicatedIp:
                case RecentType.DedicatedIpCity:
                    return await _servers.GetServerById(serverId);
                case RecentType.ExitNode:
                    return (await _exitNodesServers.Servers()).FirstOrDefault(s => s.ServerConnectRelatedInfo.Id == serverId);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Null parts concatenate as empty strings, so a City recent whose city was not found shows
        /// as "CountryName ()".
        /// </summary>
        private static (string? Name, string? CountryCode) GetRecentNameAndCountryCode(
            StoredRecent recent,
            Country? country,
            City? city,
            ServerDescription? server)
        {
            switch (recent.Type)
            {
                case RecentType.Country:
                    return (country?.CountryName, country?.CountryCode);
                case RecentType.City:
                    return (country?.CountryName + " (" + city?.CityName + ")", country?.CountryCode);
                case RecentType.DedicatedIp:
                    return (server?.ServerConnectRelatedInfo.Name, server?.MetaData.CountryCode);
                case RecentType.DedicatedIpCity:
                    return (recent.Group.Translate() + " (" + server?.ServerConnectRelatedInfo.Name + ")",
                        server?.MetaData.CountryCode);
                case RecentType.ExitNode:
                    return (server?.ServerConnectRelatedInfo.Name, null);
                case RecentType.Specific:
                    return (recent.Group.Translate(), country?.CountryCode);
                case RecentType.Specialty:
                    return (recent.Group.Translate() + " (" + country?.CountryName + ")", country?.CountryCode);
                case RecentType.SpecialtyCity:
                    return (recent.Group.Translate() + " (" + city?.CityName + ")", country?.CountryCode);
                case RecentType.Standard:
                    return (country?.CountryName, country?.CountryCode);
                default:
                    return (null, null);
            }
        }

        private static RecentConnectionServerNames GetRecentConnectionServerNames(
            StoredRecent recent,
            Country? country,
            City? primaryCity,
            City? recentsCity,
            ServerDescription? server)
        {
            switch (recent.Type)
            {
                case RecentType.Standard:
                case RecentType.Specific:
                case RecentType.Specialty:
                case RecentType.SpecialtyCity:
                case RecentType.DedicatedIpCity:
                case RecentType.City:
                    // These types show the country with the stored city as the secondary name; for
                    // Standard and Specific it is whatever city matched the stored id.
                    return new RecentConnectionServerNames(country?.CountryName, recentsCity?.CityName);
                case RecentType.DedicatedIp:
                    return new RecentConnectionServerNames(country?.CountryName, server?.MetaData.CityName);
                case RecentType.Country:
                    string? countryName = country?.CountryName;
                    // Shows the translated Not_set text when the country has no city or several
                    // cities in this group.
                    string cityName = primaryCity?.CityName ?? TranslationKeys.Not_set.GetEnumValue();
                    return new RecentConnectionServerNames(countryName, cityName);
                case RecentType.ExitNode:
                    return new RecentConnectionServerNames(server?.ServerConnectRelatedInfo?.Name, null);
                default:
                    return new RecentConnectionServerNames(null, null);
            }
        }

        /// <summary>
        /// Popular entries use the Complete group with no city or server, so they resolve as plain
        /// country recents.
        /// </summary>
        private static StoredRecent MapPopularCountryToStoredRecent(int countryID) =>
            new(RecentType.Country, ServerGroup.Complete, countryID, null, null);

        private bool RefreshMissingServerIds(ServerDescription[] servers)
        {
            // Caller must hold _lock. Only DedicatedIp and DedicatedIpCity recents can be missing;
            // for example, a cached recent to server 12 with 12 absent from the list yields {12}.
            var availableServerIds = servers.Select(s => s.ServerConnectRelatedInfo.Id).ToHashSet();
            var missingServerIds = _cachedRecents.Where(r => ReferencesMissingServer(r, availableServerIds))
                .Select(r => r.ServerId!.Value).ToHashSet();
            // Compared before overwriting, so going from empty to {12} returns true, and an
            // unchanged {12} returns false.
            var changed = !missingServerIds.SetEquals(_missingServerIds);
            // The set is cleared and refilled in place rather than replaced with a new instance.
            _missingServerIds.Clear();
            _missingServerIds.UnionWith(missingServerIds);
            return changed;
        }

        private bool HasMissingServer(StoredRecent recent) =>
            ReferencesDirectServer(recent) && _missingServerIds.Contains(recent.ServerId!.Value);

        private static bool ReferencesMissingServer(StoredRecent recent, HashSet<int> availableServerIds) =>
            ReferencesDirectServer(recent) && !availableServerIds.Contains(recent.ServerId!.Value);

        /// <summary>
        /// ExitNode recents are not counted even when they carry a server id.
        /// </summary>
        private static bool ReferencesDirectServer(StoredRecent? recent) =>
            recent?.ServerId != null &&
            recent.Type is RecentType.DedicatedIp or RecentType.DedicatedIpCity;

        // Recompute which cached obfuscated direct-server recents point at servers supporting neither protocol.
        // Caller must hold _lock. Returns true when the set changed.
        private bool RefreshObfuscatedIncompatibleServerIds(ServerDescription[] servers)
        {
            // ToDictionary throws on duplicate keys, so server ids in the list must be unique.
            var metaDataByServerId = servers.ToDictionary(s => s.ServerConnectRelatedInfo.Id, s => s.MetaData);
            // Servers absent from the list are not counted here; that case is covered by the
            // missing-server set.
            var incompatible = _cachedRecents.Where(r =>
                ReferencesDirectServer(r)
                && r.Group == ServerGroup.Obfuscated
                && metaDataByServerId.TryGetValue(r.ServerId!.Value, out var meta)
                && !meta.IsOfProtocol(VpnProtocol.RegularVpn)
                && !meta.IsOfProtocol(VpnProtocol.Meshnet)).Select(r => r.ServerId!.Value).ToHashSet();
            var changed = !incompatible.SetEquals(_obfuscatedIncompatibleServerIds);
            _obfuscatedIncompatibleServerIds.Clear();
            _obfuscatedIncompatibleServerIds.UnionWith(incompatible);
            return changed;
        }

        /// <summary>
        /// Only DedicatedIp and DedicatedIpCity recents with a server id can match;
        /// SnapshotStoredRecents hides those that do.
        /// </summary>
        private bool IsObfuscatedIncompatible(StoredRecent recent) =>
            ReferencesDirectServer(recent) && _obfuscatedIncompatibleServerIds.Contains(recent.ServerId!.Value);

        private static bool IsObfuscatedLocationRecentWithoutCoverage(StoredRecent recent, Country? country)
        {
            var isObfuscatedLocation = recent.Group == ServerGroup.Obfuscated
                && recent.Type is RecentType.Specialty or RecentType.SpecialtyCity
                or RecentType.Country or RecentType.City;
            // The empty-name check is what catches a missing country from MapStoredRecentToRecent,
            // because default(Country) arrives there as a non-null value.
            return isObfuscatedLocation && (country == null || string.IsNullOrEmpty(country.Value.CountryName));
        }
    }
}
