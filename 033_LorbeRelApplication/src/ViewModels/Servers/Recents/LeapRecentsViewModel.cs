/*
 * Builds and maintains the home screen's list of recent-connection cards. Activation and four
 * subscribed events all trigger RefreshItems, which loads the user's bought dedicated-IP servers
 * and rebuilds the dedicated-server and dedicated-IP card arrays first. It then combines those
 * arrays with up to five resolvable regular recents and merges the result into the bound Items
 * collection on the dispatcher, matching cards by Id. Connect publishes a connection request with
 * analytics data attached, and language changes re-apply translated display names. Recents without
 * a primary name are hidden, logged on every refresh and reported to developer analytics once per
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using LorbeRel.Application.Collections;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.FileSharing.Extensions;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.RecentsServers;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Service.Contracts.Models.Settings;
using BrareVan.Communication.InProcess;
using FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Main;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using BrareVan.LorbeRel.Vpn.Helpers;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using LorbeRel.Application.Commands;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Application.Messages.Search;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Messages.RecentsServers;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Analytics;
using VpnServerQuery = LorbeRel.Core.Models.Servers.VpnServerQuery;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;
using BasePropertyChanged = Caliburn.Micro.PropertyChangedBase;

namespace LorbeRel.Application.ViewModels.Servers.Recents;

/// <summary>
/// Handles four notifications, and each one leads to a full refresh of the card list.
/// RecentsUpdated uses the recents carried in the message, while the other three reload them from
/// the recents manager.
/// </summary>
public class LeapRecentsViewModel : Screen,
    ISubscribedEventHandler<UpdateRecentServers>,
    ISubscribedEventHandler<RecentsUpdated>,
    ISubscribedEventHandler<DedicatedIpServerListUpdateRequested>,
    ISubscribedEventHandler<DedicatedServerListUpdated>
{
    /// <summary>
    /// Flag that holds 0 until the first unresolved-recents analytics event is sent and 1
    /// afterwards. It is switched with Interlocked.Exchange so concurrent refreshes send the event
    /// at most once.
    /// </summary>
    private int _unresolvedRecentsAnalyticsSent;
    /// <summary>
    /// Upper bounds for each card kind, so the list holds at most 1 + 3 + 5 = 9 cards.
    /// </summary>
    private const int MaxRegularConnectionsCount = 5;
    private const int MaxDedicatedIpConnectionsCount = 3;
    private const int MaxDedicatedServerConnectionsCount = 1;

    private readonly IDispatcher _dispatcher;
    private readonly IRecentsManager _recentsManager;
    private readonly IEventFacade _eventFacade;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly IServerStore _serverStore;
    private readonly ICurrentUser _currentUser;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly ILocationNameTranslator _locationNameTranslator;
    private readonly ITranslationProvider _translationProvider;
    private readonly ILogger<LeapRecentsViewModel> _logger;
    /// <summary>
    /// Rebuilt on every refresh before GetRecentItems runs, which reads both arrays to build the
    /// list and to claim dedicated-IP Ids.
    /// </summary>
    private RecentItem[] _dedicatedIpRecents = Array.Empty<RecentItem>();
    private RecentItem[] _dedicatedServerRecents = Array.Empty<RecentItem>();
    /// <summary>
    /// Bound collection. In the code shown it is changed only inside dispatcher callbacks.
    /// </summary>
    public EnhancedObservableCollection<RecentItem> Items { get; } = new();

    public ICommand ConnectCommand { get; }
    public ICommand ShowAllLocationsCommand { get; }

    /// <summary>
    /// Read from CurrentValue on each access, so a configuration change applies on the next refresh
    /// or language change without resubscribing.
    /// </summary>
    private bool IsLocationNameTranslationEnabled => _connectionFeatureConfig.CurrentValue.IsLocationNameTranslationsEnabled;

    public LeapRecentsViewModel(IDispatcher dispatcher,
        IRecentsManager recentsManager,
        ICommandFactory commandFactory,
        IEventFacade eventFacade,
        IBridaLiaAnalytics analytics,
        IServerStore serverStore,
        ICurrentUser currentUser,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        IDeveloperAnalytics developerAnalytics,
        ILocationNameTranslator locationNameTranslator,
        ITranslationProvider translationProvider,
        ILogger<LeapRecentsViewModel> logger)
    {
        _dispatcher = dispatcher;
        _recentsManager = recentsManager;
        _eventFacade = eventFacade;
        _analytics = analytics;
        _serverStore = serverStore;
        _currentUser = currentUser;
        _connectionFeatureConfig = connectionFeatureConfig;
        _developerAnalytics = developerAnalytics;
        _locationNameTranslator = locationNameTranslator;
        _translationProvider = translationProvider;
        _logger = logger;

        // The predicate blocks execution for a null item, and Connect checks for a null item
        // again.
        ConnectCommand = commandFactory.Create<RecentItem>("ConnectCommand", Connect, x => x is not null);
        ShowAllLocationsCommand = commandFactory.Create("ShowAllLocationsCommand", ShowAllLocations);

        // Registers the language handler once for this instance's lifetime.
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
    }

    /// <summary>
    /// Reloads recents from the manager instead of using any payload, so the result matches an
    /// activation refresh.
    /// </summary>
    public async Task Handle(UpdateRecentServers message, CancellationToken cancellationToken)
    {
        var recents = await _recentsManager.GetRecents();
        await RefreshItems(recents);
    }
    /// <summary>
    /// The only handler that uses the recents supplied by the event instead of querying the
    /// manager.
    /// </summary>
    public Task Handle(RecentsUpdated notification, CancellationToken cancellationToken)
    {
        return RefreshItems(notification.Recents);
    }

    public async Task Handle(DedicatedIpServerListUpdateRequested notification, CancellationToken cancellationToken)
    {
        await RefreshItems(await _recentsManager.GetRecents());
    }

    public async Task Handle(DedicatedServerListUpdated notification, CancellationToken cancellationToken)
    {
        await RefreshItems(await _recentsManager.GetRecents());
    }

    /// <summary>
    /// Refreshes after base activation so the list reflects the current recents each time the
    /// screen becomes active.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        var recents = await _recentsManager.GetRecents();
        await RefreshItems(recents);
    }

    private Task Connect(RecentItem recentItem, CancellationToken cancellationToken)
    {
        // Items without connect parameters, or a null item, produce no analytics and no connection
        // request.
        var param = recentItem?.Parameters;
        if (param is null)
        {
            return Task.CompletedTask;
        }

        var itemName = GetAnalyticsItemName(recentItem);
        _analytics.ButtonClicked("home_screen", "connect_recents", itemName);

        // Writes analytics data onto the item's own Parameters object, so the request carries the
        // dashboard origin and any later use of that same object sees it too.
        param.AnalyticsData = new ConnectAnalyticsData
        {
            Origin = ConnectOrigin.RecentDashboard,
            AnalyticsSource = "recent_dashboard"
        };
        // Fire-and-forget publication, so the returned task finishes before the connection request
        // is handled.
        _eventFacade.PublishAndForget(new LegacyConnectionRequested(param), cancellationToken);
        return Task.CompletedTask;
    }

    private Task ShowAllLocations(CancellationToken ct)
    {
        _analytics.ButtonClicked("home_screen", "search", string.Empty);
        _eventFacade.PublishAndForget(new ActivateSearch(), ct);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Builds the new card array off the UI thread, then merges it into Items on the dispatcher.
    /// </summary>
    private async Task RefreshItems(IList<Recent> recents)
    {
        // The dedicated-IP servers are fetched once and reused for the dedicated-IP cards and for
        // the multi-DIP checks in GetRecentItems.
        var serverDescriptions = await _serverStore.GetUserBoughtDedicatedIpServers();
        UpdateDedicatedIpRecents(serverDescriptions);
        // Both dedicated arrays must be updated before GetRecentItems, because it seeds claimed
        // Ids from the dedicated-IP array and prepends both arrays to the result.
        UpdateDedicatedServerRecents();

        var newRecents = GetRecentItems(recents, serverDescriptions);

        await _dispatcher.InvokeAsync(() =>
        {
            // Matches existing and new cards by Id. New cards get their list position and
            // translated names, and existing cards only get an updated position and multi-DIP
            // flag, because their other properties are init-only.
            Items.MergeFrom(
                newRecents,
                new MergeExtensions.MergeSettings<RecentItem, RecentItem, int>(
                    x => x.Id,
                    x => x.Id,
                    source =>
                    {
                        // Array.IndexOf finds the card instance's position in newRecents. For
                        // example, with one dedicated-server card, two DIP cards and one regular
                        // card, the regular card gets Order 3.
                        source.Order = Array.IndexOf(newRecents, source);
                        ApplyDisplayNames(new[] { source });
                        return new[] { source };
                    },
                    (source, target) =>
                    {
                        // Dedicated-IP cards are recreated on each refresh, so the surviving
                        // instance in Items takes its position and flag from the fresh source.
                        target.Order = Array.IndexOf(newRecents, source);
                        target.UserHasMultipleDips = source.UserHasMultipleDips;
                    },
                    null));

            // Reorders Items after the merge so the visible order follows newRecents: dedicated
            // server first, then dedicated IPs, then regular recents.
            Items.Sort(x => x.Order);
        });
    }

    private void HandleLanguageChanged(object? sender, EventArgs e)
    {
        // The dispatcher task is not awaited; it is handed to SafeIgnore with the logger so that
        // failures go to the logger.
        _dispatcher.InvokeAsync(() => ApplyDisplayNames(Items)).SafeIgnore(_logger);
    }

    private void ApplyDisplayNames(IEnumerable<RecentItem> items)
    {
        // When the flag is off, display names keep the untranslated names set in RecentItem.From.
        if (!IsLocationNameTranslationEnabled)
        {
            return;
        }

        foreach (var item in items)
        {
            item.ApplyDisplayNames(_locationNameTranslator);
        }
    }

    private void UpdateDedicatedServerRecents()
    {
        // Only connectable dedicated servers are used, and none at all when the feature is
        // disabled in configuration.
        DedicatedServer[] dedicatedServers = _connectionFeatureConfig.CurrentValue.AreDedicatedServersEnabled
            ? _currentUser.DedicatedServers.Where(x => x.IsConnectableServer).ToArray()
            : Array.Empty<DedicatedServer>();

        // Takes at most one server and gives it an initial Order of -100 - idx, which is -100 for
        // the single card. RefreshItems overwrites that order with the card's array position.
        _dedicatedServerRecents = dedicatedServers
            .Take(MaxDedicatedServerConnectionsCount)
            .Select((x, idx) => RecentItem.FromDedicatedServer(ServerDescriptionMapper.MapToServerDescription(x), x.Uuid, -100 - idx))
            .ToArray();
    }

    private void UpdateDedicatedIpRecents(ServerDescription[] userBoughtDedicatedIpServers)
    {
        // The first three bought servers become cards with initial orders (idx + 3) * -1, which
        // gives -3, -4 and -5. Each card is flagged as multi-DIP when another bought server shares
        // its city.
        _dedicatedIpRecents = userBoughtDedicatedIpServers
            .Take(MaxDedicatedIpConnectionsCount)
            .Select((x, idx) => RecentItem.From(x, IsServerMultiDip(userBoughtDedicatedIpServers, x), (idx + MaxDedicatedIpConnectionsCount) * -1))
            .ToArray();
    }

    private RecentItem[] GetRecentItems(IList<Recent> recents, ServerDescription[] userBoughtDedicatedIpServers)
    {
        // Seeding the set with dedicated-IP card Ids makes a regular recent that maps to the same
        // Id as a DIP card get dropped instead of appearing twice.
        var claimedIds = _dedicatedIpRecents.Select(x => x.Id).ToHashSet();

        // Dedicated-IP and dedicated-server recents are left out because those cards come from the
        // server store. Meshnet recents are left out as well. A recent with no connect parameters
        // passes this filter, because a null group matches neither pattern.
        var nonDipRecents = recents.Where(x => x.UiConnectParameters?.Query.ServerGroup is not (ServerGroup.Dedicated_ip or ServerGroup.Dedicated_server)
            && x.Type != RecentType.Meshnet).ToArray();

        // A recent with a blank primary name is treated as unresolved and gets no card.
        var resolvable = nonDipRecents.Where(x => !string.IsNullOrWhiteSpace(x.PrimaryServerName) ).ToArray();

        // Runs before the Take below, so unresolved counts cover every candidate and not only the
        // five shown.
        ReportUnresolvedRecents(nonDipRecents, resolvable.Length);

        // HashSet.Add returns false for an Id already claimed, so duplicates are skipped before
        // Take, and the list can still reach five distinct cards. An existing card with the same
        // Id is reused so the merge keeps its instance. Otherwise a new card is created with idx
        // from 0 to 4.
        var recentItems = resolvable
            .Select(x => (x, id: RecentItem.GetIdFor(x)))
            .Where(x => claimedIds.Add(x.id))
            .Take(MaxRegularConnectionsCount)
            .Select((x, idx) => Items.FirstOrDefault(y => y.Id == x.id) ?? RecentItem.From(x.x, IsServerMultiDip(userBoughtDedicatedIpServers, x.x), idx))
            .ToArray();

        // The order of the spread sets the display order, since RefreshItems assigns each card its
        // index in this array.
        return [.. _dedicatedServerRecents, .. _dedicatedIpRecents, .. recentItems];
    }

    private void ReportUnresolvedRecents(Recent[] candidates, int resolvedCount)
    {
        // When no candidate resolves, nothing is logged or reported, even if unresolved recents
        // exist.
        if (resolvedCount == 0) return;

        // Uses the same blank-name test as the resolvable filter, so resolved plus unresolved
        // always equals the candidate count.
        var unresolved = candidates.Where(x => string.IsNullOrWhiteSpace(x.PrimaryServerName)).ToArray();

        if (unresolved.Length != 0)
        {
            SendUnresolvedRecentsAnalyticsOncePerSession(unresolved, candidates.Length);
        }

        // Writes one error report per unresolved recent on every refresh, unlike the analytics
        // event, which is sent once.
        foreach (var recent in unresolved)
        {
            var query = recent.UiConnectParameters?.Query;

            _logger.LogErrorReport(
                new UnresolvedRecentLocationException($"Recents card has no name: country {query?.CountryId} does not resolve within server group {query?.ServerGroup}. RecentType: {recent.Type}"),
                "Hiding recents card: country {countryId} does not resolve within server group {group}. RecentType: {type}, cityId: {cityId}",
                query?.CountryId, query?.ServerGroup, recent.Type, query?.CityId);
        }
    }

    private void SendUnresolvedRecentsAnalyticsOncePerSession(Recent[] unresolved, int candidateCount)
    {
        // Exchange stores 1 and returns the old value, so only the first caller sees 0 and
        // continues. The flag is never reset on this instance.
        if (Interlocked.Exchange(ref _unresolvedRecentsAnalyticsSent, 1) == 1)
        {
            return;
        }

        var metadata = new Dictionary<string, object?>
        {
            { "RecentsFlowName", "UnresolvedRecentsInSession" },
            { "UnresolvedCount", unresolved.Length },
            { "CandidateCount", candidateCount }
        };

        foreach (var recent in unresolved)
        {
            // Counts unresolved recents per group and type. For example, two City-group recents of
            // type Country give "Unresolved_City_Country" = 2. A recent without connect parameters
            // leaves the group segment empty.
            var key = $"Unresolved_{recent.UiConnectParameters?.Query.ServerGroup}_{recent.Type}";

            if (metadata.TryGetValue(key, out var value))
            {
                // The stored value is always a boxed int written by this loop, so the cast holds.
                metadata[key] = (int)value! + 1;
            }
            else
            {
                metadata[key] = 1;
            }
        }

        _developerAnalytics.SendDeveloperAnalyticsEvent(metadata, null);
    }

    private static string? GetAnalyticsItemName(RecentItem? recentItem)
    {
        if (recentItem?.RecentType == RecentType.Meshnet)
        {
            return "meshnet";
        }

        var query = recentItem?.Parameters?.Query;
        // Only City-group items are split further, by how specific their query is. Unlisted
        // groups, or a null item, give a null name.
        return recentItem?.GroupType switch
        {
            ServerGroup.City => GetCityServerGroup(),
            ServerGroup.Double_VPN => "double_vpn",
            ServerGroup.Onion_VPN => "onion_over_vpn",
            ServerGroup.Dedicated_ip => "dip",
            ServerGroup.Obfuscated => "obfuscated",
            ServerGroup.Dedicated_server => "dedicated_server",
            _ => null
        };

        // Checks from most to least specific: a query with a specific server ID reports "server"
        // even when it also has city and country IDs.
        string? GetCityServerGroup()
        {
            if (query is null)
            {
                return null;
            }

            if (query.SpecificServerID.HasValue)
            {
                return "server";
            }

            if (query.CityId.HasValue)
            {
                return "city";
            }

            if (query.CountryId.HasValue)
            {
                return "country";
            }

            return null;
        }
    }

    /// <summary>
    /// True when more than one bought dedicated-IP server shares the recent's city. For example,
    /// two servers with the same CityId as the recent's query give 2 &gt; 1, so the result is true.
    /// </summary>
    private static bool IsServerMultiDip(ServerDescription[] allDipServers, Recent recent) =>
        allDipServers.Count(d => d.MetaData.CityId == recent.UiConnectParameters?.Query.CityId) > 1;

    /// <summary>
    /// The same count, keyed on the description's own city. The description is in the array itself,
    /// so a result of true needs at least one other server in that city.
    /// </summary>
    private static bool IsServerMultiDip(ServerDescription[] allDipServers, ServerDescription description) =>
        allDipServers.Count(d => d.MetaData.CityId == description.MetaData.CityId) > 1;

    /// <summary>
    /// Card model for one recent. The fields that make up Id are init-only, so a card's Id cannot
    /// change once it is built. Order, the display names and UserHasMultipleDips can be updated in
    /// place.
    /// </summary>
    public class RecentItem : BasePropertyChanged
    {
        private readonly FlagType _flag;
        private int _order;
        private readonly string? _countryCode;
        private readonly string? _cityCode;
        private readonly string _countryName = string.Empty;
        private readonly string _cityName = string.Empty;
        private string _countryDisplayName = string.Empty;
        private string _cityDisplayName = string.Empty;
        private readonly string _serverName;
        private readonly int? _serverNumber;
        private readonly ServerGroup _groupType;
        private readonly RecentType _recentType;
        private bool _userHasMultipleDips;
        private readonly UiConnectParameters? _parameters;

        /// <summary>
        /// Computed from group, type, country, city and server name. Changing any of these produces
        /// a different card identity for the merge.
        /// </summary>
        public int Id => GetIdFor(GroupType, RecentType, CountryName, CityName, ServerName);
        public required FlagType Flag
        {
            get => _flag;
            init
            {
                // During an object initializer no handler is attached yet, so the notification has
                // no listener. Setting the field's default value skips the assignment entirely.
                if (_flag == value)
                {
                    return;
                }

                _flag = value;
                NotifyOfPropertyChange(nameof(Flag));
            }
        }

        /// <summary>
        /// The only mutable part of the ordering state. The merge in RefreshItems rewrites it on
        /// each refresh.
        /// </summary>
        public required int Order
        {
            get => _order;
            set
            {
                if (_order == value)
                {
                    return;
                }

                _order = value;
                NotifyOfPropertyChange(nameof(Order));
            }
        }

        public string? CountryCode
        {
            get => _countryCode;
            init
            {
                if (string.Equals(_countryCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                _countryCode = value;
                NotifyOfPropertyChange(nameof(CountryCode));
            }
        }

        public string? CityCode
        {
            get => _cityCode;
            init
            {
                if (string.Equals(_cityCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                _cityCode = value;
                NotifyOfPropertyChange(nameof(CityCode));
            }
        }

        /// <summary>
        /// Also raises a change for Id, because Id is derived from this value.
        /// </summary>
        public required string CountryName
        {
            get => _countryName;
            init
            {
                if (string.Equals(_countryName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _countryName = value;
                NotifyOfPropertyChange(nameof(Id));
                NotifyOfPropertyChange(nameof(CountryName));
            }
        }

        public required string CityName
        {
            get => _cityName;
            init
            {
                if (string.Equals(_cityName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _cityName = value;
                NotifyOfPropertyChange(nameof(Id));
                NotifyOfPropertyChange(nameof(CityName));
            }
        }

        public string CountryDisplayName
        {
            get => _countryDisplayName;
            set
            {
                if (string.Equals(_countryDisplayName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _countryDisplayName = value;
                NotifyOfPropertyChange(nameof(CountryDisplayName));
            }
        }

        public string CityDisplayName
        {
            get => _cityDisplayName;
            set
            {
                if (string.Equals(_cityDisplayName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _cityDisplayName = value;
                NotifyOfPropertyChange(nameof(CityDisplayName));
            }
        }

        public required string ServerName
        {
            get => _serverName;
            init
            {
                if (string.Equals(_serverName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _serverName = value;
                NotifyOfPropertyChange(nameof(Id));
                NotifyOfPropertyChange(nameof(ServerName));
            }
        }

        public required int? ServerNumber
        {
            get => _serverNumber;
            init
            {
                if (Nullable.Equals(_serverNumber, value))
                {
                    return;
                }

                _serverNumber = value;
                NotifyOfPropertyChange(nameof(ServerNumber));
            }
        }

        public required ServerGroup GroupType
        {
            get => _groupType;
            init
            {
                if (_groupType == value)
                {
                    return;
                }

                _groupType = value;
                NotifyOfPropertyChange(nameof(Id));
                NotifyOfPropertyChange(nameof(GroupType));
            }
        }

        public required RecentType RecentType
        {
            get => _recentType;
            init
            {
                if (_recentType == value)
                {
                    return;
                }

                _recentType = value;
                NotifyOfPropertyChange(nameof(Id));
                NotifyOfPropertyChange(nameof(RecentType));
            }
        }

        public bool UserHasMultipleDips
        {
            get => _userHasMultipleDips;
            set
            {
                if (_userHasMultipleDips == value)
                {
                    return;
                }

                _userHasMultipleDips = value;
                NotifyOfPropertyChange(nameof(UserHasMultipleDips));
            }
        }

        public UiConnectParameters? Parameters
        {
            get => _parameters;
            init
            {
                if (object.Equals(_parameters, value))
                {
                    return;
                }

                _parameters = value;
                NotifyOfPropertyChange(nameof(Parameters));
            }
        }

        /// <summary>
        /// Display names fall back to the untranslated country and city names passed to the
        /// translator.
        /// </summary>
        public void ApplyDisplayNames(ILocationNameTranslator translator)
        {
            CountryDisplayName = translator.Country(CountryCode, CountryName);
            CityDisplayName = translator.City(CityCode, CityName);
        }

        /// <summary>
        /// Id is the string hash of the joined parts, so two different tuples can in principle
        /// share an Id, and the value is not guaranteed to be the same across process runs.
        /// </summary>
        private static int GetIdFor(ServerGroup group, RecentType type, string country, string city, string server)
        {
            return $"{group}:{type}:{country}:{city}:{server}".GetHashCode();
        }

        /// <summary>
        /// Uses the same defaults as From (City group, empty strings), so the Id computed for a
        /// Recent equals the Id of the card built from it.
        /// </summary>
        public static int GetIdFor(Recent original)
        {
            return GetIdFor(original.UiConnectParameters?.Query.ServerGroup ?? ServerGroup.City,
                original.Type,
                original.PrimaryServerName ?? string.Empty,
                original.SecondaryServerName ?? string.Empty,
                original.UiConnectParameters?.DirectServerToConnect?.ServerConnectRelatedInfo.Number?.ToString() ?? string.Empty);
        }

        /// <summary>
        /// The card is typed as DedicatedIp but carries the Dedicated_server group, and its query
        /// passes the server's Uuid. Its multi-DIP flag is always false.
        /// </summary>
        public static RecentItem FromDedicatedServer(ServerDescription original, string dedicatedServerUuid, int order)
        {
            return From(new Recent
            {
                CountryCode = original.MetaData.CountryCode,
                CityCode = original.MetaData.CityCode,
                PrimaryServerName = original.MetaData.CountryName,
                SecondaryServerName = original.MetaData.CityName,
                Type = RecentType.DedicatedIp,
                UiConnectParameters = new UiConnectParameters
                {
                    DirectServerToConnect = original,
                    Query = new VpnServerQuery(
                        default(VpnProtocol?),
                        ServerGroup.Dedicated_server,
                        original.MetaData.CountryId,
                        original.MetaData.CityId,
                        original.ServerConnectRelatedInfo.Id,
                        false,
                        dedicatedServerUuid
                    ),
                    ConnectionType = ConnectionType.DedicatedServer
                }
            }, false, order);
        }

        /// <summary>
        /// Flag is read from the country code's description, using "None" when there is no code.
        /// Display names start as the raw names until ApplyDisplayNames runs.
        /// </summary>
        public static RecentItem From(Recent original, bool isMultiDip, int order)
        {
            var item = new RecentItem
            {
                Flag = (original.CountryCode ?? "None").GetValueFromDescription<FlagType>(),
                Order = order,
                CountryCode = original.CountryCode,
                CityCode = original.CityCode,
                CountryName = original.PrimaryServerName ?? string.Empty,
                CityName = original.SecondaryServerName ?? string.Empty,
                CountryDisplayName = original.PrimaryServerName ?? string.Empty,
                CityDisplayName = original.SecondaryServerName ?? string.Empty,
                Parameters = original.UiConnectParameters,
                GroupType = original.UiConnectParameters?.Query.ServerGroup ?? ServerGroup.City,
                RecentType = original.Type,
                ServerName = original.UiConnectParameters?.DirectServerToConnect?.ServerConnectRelatedInfo.Number?.ToString() ?? string.Empty,
                ServerNumber = original.UiConnectParameters?.DirectServerToConnect?.ServerConnectRelatedInfo.Number
            };
            // Set after the initializer because the property is not init-only. The merge updates
            // it later on existing cards.
            item.UserHasMultipleDips = isMultiDip;
            return item;
        }

        /// <summary>
        /// Wraps a bought server in a synthetic Recent that connects directly to that server
        /// through a Grid connection, so it builds the same kind of card as a stored recent.
        /// </summary>
        public static RecentItem From(ServerDescription original, bool isMultiDip, int order)
        {
            return From(new Recent
            {
                CountryCode = original.MetaData.CountryCode,
                CityCode = original.MetaData.CityCode,
                PrimaryServerName = original.MetaData.CountryName,
                SecondaryServerName = original.MetaData.CityName,
                Type = GetRecentType(original),
                UiConnectParameters = new UiConnectParameters
                {
                    DirectServerToConnect = original,
                    Query = new VpnServerQuery(
                        default(VpnProtocol?),
                        GetServerGroup(original.MetaData),
                        original.MetaData.CountryId,
                        original.MetaData.CityId,
                        original.ServerConnectRelatedInfo.Id,
                        false,
                        null
                    ),
                    ConnectionType = ConnectionType.Grid
                }
            }, isMultiDip, order);
        }

        /// <summary>
        /// A dedicated-IP server is always DedicatedIp. Otherwise a nonzero CityId gives City, and
        /// zero gives Country.
        /// </summary>
        private static RecentType GetRecentType(ServerDescription original)
        {
            if (original.MetaData.IsDedicatedIpServer)
            {
                return RecentType.DedicatedIp;
            }

            if (original.MetaData.CityId != 0)
            {
                return RecentType.City;
            }

            return RecentType.Country;
        }

        /// <summary>
        /// A non-dedicated server falls back to the City group, the same default used when a recent
        /// has no query.
        /// </summary>
        private static ServerGroup GetServerGroup(MetaData original)
        {
            if (!original.IsDedicatedIpServer)
            {
                return ServerGroup.City;
            }
            return ServerGroup.Dedicated_ip;
        }
    }
}
