/*
 * Keeps the search overlay's flat list of connection targets in Source and tells a grouped
 * collection, through Options, how to group, order and filter it. A server update, a dedicated IP
 * list request or a language change all lead to UpdateServers. It builds the new targets off the
 * dispatcher, then on the dispatcher disposes and clears Source and merges the new targets in, and
 * only afterwards publishes ServerListUpdated. VPN and dashboard state events set or clear the
 * current-server repository, and Connect turns a chosen target into a published connection
 * request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Melranex.UI.Controls.Collections;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.Collections;
using LorbeRel.Application.Collections.Interfaces;
using LorbeRel.Application.ViewModels.Connection.Dashboard.Services.State;
using DashboardConnectionState = LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States.ConnectionState;
using LorbeRel.Application.ViewModels.FileSharing.Extensions;
using static LorbeRel.Application.ViewModels.FileSharing.Extensions.MergeExtensions;
using LorbeRel.Application.ViewModels.Servers.ServerList.Grouping;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.ListProviderUpdater;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.DedicatedIp;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.Speciality;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Resources;
using LorbeRel.Shared;
using ServerGroups = LorbeRel.Core.Models.Servers.ServerGroup;
using Country = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Country;
using City = LorbeRel.Application.ViewModels.Servers.ServerList.Models.City;
using Server = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class SearchServerListProvider :
    ISearchOverlayConnectionTargetProvider,
    IEventHandler<UpdateServers>,
    ISubscribedEventHandler<VpnConnectionStateChanged>,
    ISubscribedEventHandler<ConnectionStateChanged>,
    ISubscribedEventHandler<DedicatedIpServerListUpdateRequested>
{
    /// <summary>
    /// The group keys are single instances per provider: OnGroup returns these same objects, so
    /// every item of a kind lands in one group, and the Factory builds each group by switching on
    /// the key's type.
    /// </summary>
    private readonly CountryGroupKey _countryGroupKey = new() { Title = TranslationKeys.ServerList_TabCountries, AutomationId = "ServerList_SearchOverlayCountriesTabHeader" };
    private readonly DedicatedIpGroupKey _dedicatedIpGroupKey = new() { Title = TranslationKeys.ServerList_TabDedicatedIp, AutomationId = "ServerList_SearchOverlayDedicatedIpTabHeader" };
    private readonly IConnectionStateService _connectionStateService;
    private readonly ObfuscatedGroupKey _obfuscatedGroupKey = new() { Title = TranslationKeys.ServerList_TabObfuscatedServers, AutomationId = "ServerList_SearchOverlayObfuscatedTabHeader" };
    private readonly IConnectionTargetSearchFilter _searchFilter;
    private readonly ICurrentServerConnectedRepository _currentServerConnectedRepository;
    private readonly IUiConnectionParametersBuilder<IVpnTarget> _uiConnectionParametersBuilder;
    private readonly IEventFacade _eventFacade;
    private readonly DoubleVpnGroupKey _doubleVpnGroupKey = new() { Title = TranslationKeys.ServerList_TabDoubleVpn, AutomationId = "ServerList_SearchOverlayDoubleVpnTabHeader" };
    private readonly OnionOverVpnGroupKey _onionOverVpn = new() { Title = TranslationKeys.ServerList_TabOnionOverVpn, AutomationId = "ServerList_SearchOverlayOnionOverVpnTabHeader" };
    private readonly ServerListSearchComparableProvider _serverListSearchComparableProvider;
    private readonly IDispatcher _dispatcher;
    private readonly IServerListProviderUpdater _serverListProviderUpdater;
    private readonly ILogger<SearchServerListProvider> _logger;

    public SearchServerListProvider(
        IConnectionStateService connectionStateService,
        IConnectionTargetSearchFilter searchFilter,
        ICurrentServerConnectedRepository currentServerConnectedRepository,
        IUiConnectionParametersBuilder<IVpnTarget> uiConnectionParametersBuilder,
        IEventFacade eventFacade,
        ServerListSearchComparableProvider serverListSearchComparableProvider,
        ITranslationProvider translationProvider,
        ISettings settings,
        IDispatcher dispatcher,
        IServerListProviderUpdater serverListProviderUpdater,
        ILogger<SearchServerListProvider> logger)
    {
        _connectionStateService = connectionStateService;
        _searchFilter = searchFilter;
        _currentServerConnectedRepository = currentServerConnectedRepository;
        _uiConnectionParametersBuilder = uiConnectionParametersBuilder;
        _eventFacade = eventFacade;
        _serverListSearchComparableProvider = serverListSearchComparableProvider;
        _dispatcher = dispatcher;
        _serverListProviderUpdater = serverListProviderUpdater;
        _logger = logger;
        // A language change triggers the same full rebuild as a server update.
        translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        settings.Create((SettingsKey)"local", new SettingsPrefix("ServerListSort"));
        // OnGroup picks each item's group key and OnGroupSort orders the groups. OnGroupFilter
        // decides whether a group stays visible for the current search text. The Factory builds a
        // typed group per key and falls back to a plain ObservableGroup. Items inside a group are
        // ordered by the comparable provider and kept only when _searchFilter.Matches accepts
        // them.
        Options = new GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget>
        {
            Group = new GroupOptions<IConnectionTargetGroupKey, IConnectionTarget>
            {
                Selector = OnGroup,
                Sort = new SortDescription<IConnectionTargetGroupKey> { Selector = OnGroupSort },
                Predefined = new HashSet<IConnectionTargetGroupKey> { _countryGroupKey, _dedicatedIpGroupKey },
                Filter = new FilterDescription<IGrouping<IConnectionTargetGroupKey, IConnectionTarget>, string>
                {
                    Predicate = OnGroupFilter
                },
                Factory = x => x switch
                {
                    CountryGroupKey countryGroupKey => new CountryGroup(countryGroupKey),
                    DedicatedIpGroupKey dedicatedIp => new DedicatedIpGroup(dedicatedIp),
                    ObfuscatedGroupKey obfuscated => new ObfuscatedGroup(obfuscated),
                    OnionOverVpnGroupKey onionOverVpn => new OnionOverVpnGroup(onionOverVpn),
                    DoubleVpnGroupKey doubleVpn => new DoubleVpnGroup(doubleVpn),
                    _ => new ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>(x)
                }
            },
            Item = new ItemOptions<IConnectionTarget>
            {
                Sort = new SortDescription<IConnectionTarget> { Selector = OnItemSort },
                Filter = new FilterDescription<IConnectionTarget, string> { Predicate = (item, filter) => _searchFilter.Matches(item, filter) }
            }
        };
    }

    /// <summary>
    /// UpdateServers replaces this list wholesale on the dispatcher, and OnGroupFilter scans it on
    /// every group filter check, so it must only be changed on the dispatcher.
    /// </summary>
    public Melranex.UI.Controls.Collections.ObservableRangeCollection<IConnectionTarget> Source { get; } = new();

    public GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget> Options { get; }

    /// <summary>
    /// Only IVpnTarget items can connect; any other target returns false without publishing
    /// anything. True means the request was published without awaiting it, not that a connection
    /// was made.
    /// </summary>
    public async Task<bool> Connect(IConnectionTarget item, ConnectionSource source, bool isSearch = false)
    {
        if (item is not IVpnTarget target)
        {
            return false;
        }

        var parameters = await _uiConnectionParametersBuilder.Build(target, source, isSearch);

        _eventFacade.PublishAndForget(new LegacyConnectionRequested(parameters));

        return true;
    }

    /// <summary>
    /// The accepted types include group keys as well as list items, so group headers count as
    /// supported targets.
    /// </summary>
    public bool IsItemSupported(object item)
    {
        return item is VpnServerConnectionTarget
               or CountryGroupKey
               or City
               or Country
               or Server
               or DedicatedIpGroupKey
               or DedicatedIpServer
               or ObfuscatedGroupKey
               or SpecialityCountry
               or SpecialityCity
               or SpecialityServer
               or OnionOverVpnGroupKey
               or DoubleVpnGroupKey;
    }

    /// <summary>
    /// Both update events ignore their payload and cancellation token and run the same full
    /// rebuild, so a rebuild in progress can't be cancelled from here.
    /// </summary>
    public Task Handle(UpdateServers notification, CancellationToken ct)
    {
        return UpdateServers();
    }

    public Task Handle(DedicatedIpServerListUpdateRequested notification, CancellationToken ct)
    {
        return UpdateServers();
    }

    /// <summary>
    /// Example: Disconnected while the dashboard is Paused maps to Disabled, so the server stays
    /// recorded as disabled. Disconnected otherwise maps to Unknown, which clears it. Pausing maps
    /// to Connecting.
    /// </summary>
    public Task Handle(VpnConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        var serverVpnState = notification.State.State switch
        {
            VpnState.Connecting or VpnState.Pausing => ServerVpnState.Connecting,
            VpnState.Connected => ServerVpnState.Connected,
            VpnState.Disconnected or VpnState.Error => _connectionStateService.State.State == DashboardConnectionState.Paused
                ? ServerVpnState.Disabled
                : ServerVpnState.Unknown,
            _ => ServerVpnState.Unknown
        };

        var connectionParameters = notification.State.ConnectionParameters;
        // A Meshnet connection type is what marks the connection as dedicated IP here, and the
        // dedicated server UUID is only read in that case.
        var isDedicatedIp = connectionParameters?.ConnectionType == ConnectionType.Meshnet;
        var dedicatedServerUuid = isDedicatedIp ? connectionParameters?.Query.DedicatedServerUuid : null;
        // The active server reported by the state wins, and the direct server from the parameters
        // is used only when no active server is set.
        var serverDescription = notification.State.ActiveServer ?? connectionParameters?.DirectServerToConnect;
        // Only Connected and Disabled states are stored. A dedicated IP connection is stored even
        // with no server description, so the stored info can carry a null description with a UUID.
        if ((serverDescription is null && !isDedicatedIp) ||
            serverVpnState is ServerVpnState.Unknown or ServerVpnState.Connecting)
        {
            _currentServerConnectedRepository.CurrentServer = null;
            return Task.CompletedTask;
        }

        // The category comes from GetConnectedCategory, so for example a Quick connection records
        // the query's server group and a Meshnet one records Incompatible.
        _currentServerConnectedRepository.CurrentServer = new CurrentServerConnectionInfo(
            serverDescription,
            new ConnectionState(serverVpnState, GetConnectedCategory(connectionParameters)),
            dedicatedServerUuid);

        return Task.CompletedTask;
    }

    public Task Handle(ConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        // Only a dashboard Disconnected state clears the record here; every other state leaves it
        // to the VPN state handler.
        if (_connectionStateService.State.State == DashboardConnectionState.Disconnected)
        {
            _currentServerConnectedRepository.CurrentServer = null;
        }

        return Task.CompletedTask;
    }

    private void HandleLanguageChanged(object? sender, EventArgs e)
    {
        // An event handler can't return the task, so it is passed to SafeIgnore with the logger
        // instead of being awaited.
        UpdateServers().SafeIgnore(_logger);
    }

    private async Task UpdateServers()
    {
        // Building runs without capturing the context; the following Source changes go through the
        // dispatcher because the grouped view observes that collection.
        var incoming = await _serverListProviderUpdater.BuildConnectionTargets().ConfigureAwait(false);

        await _dispatcher.InvokeAsync(() =>
        {
            // Both sides are keyed by GetConnectionTargetIdentifier, so matching old and new items
            // need equal identifier strings. Matches go to UpdateConnectionTarget, and removed
            // items are disposed when they implement IDisposable.
            var merge =
                new MergeSettings<IConnectionTarget, IConnectionTarget,
                    string>(
                    Destination => GetConnectionTargetIdentifier(Destination),
                    Source => GetConnectionTargetIdentifier(Source),
                    x => [x],
                    (source, target) =>
                    {
                        UpdateConnectionTarget(source, target);
                    },
                    (x) => (x as IDisposable)?.Dispose());

            // Every existing item is disposed and Source is emptied before the merge, so the merge
            // always starts from an empty collection.
            foreach (var item in Source)
            {
                (item as IDisposable)?.Dispose();
            }

            Source.Clear();
            Source.MergeFrom(incoming, merge);
        }).ConfigureAwait(false);

        // Published only after the dispatcher work has finished, so listeners see the rebuilt
        // Source.
        _eventFacade.PublishAndForget(new ServerListUpdated());
    }

    private static void UpdateConnectionTarget(IConnectionTarget source, IConnectionTarget target)
    {
        // The runtime types must be exactly equal, so a pair whose types differ, even through
        // inheritance, is left untouched.
        if (source.GetType() != target.GetType())
        {
            return;
        }

        switch (source)
        {
            // A server copies only its overload flag and a dedicated IP server only its
            // subheading; every other property of the existing instance stays as it was.
            case Server src:
                ((Server)target).IsOverloaded = src.IsOverloaded;
                break;
            case DedicatedIpServer src:
                ((DedicatedIpServer)target).SubHeading = src.SubHeading;
                break;
            // City servers and country cities are merged by identifier with an empty update
            // callback, so matching nested instances are kept as they are and only additions and
            // removals apply. ToArray takes a snapshot of the incoming collection.
            case City src:
                ((City)target).Servers.MergeFrom(src.Servers.ToArray(), new MergeSettings<Server, Server, string>(
                    Destination => GetConnectionTargetIdentifier(Destination),
                    Source => GetConnectionTargetIdentifier(Source),
                    x => [x],
                    (_, _) => { }));
                break;
            case Country src:
                ((Country)target).Cities.MergeFrom(src.Cities.ToArray(), new MergeSettings<City, City, string>(
                    Destination => GetConnectionTargetIdentifier(Destination),
                    Source => GetConnectionTargetIdentifier(Source),
                    x => [x],
                    (_, _) => { }));
                break;
        }
    }

    private static string GetConnectionTargetIdentifier(IConnectionTarget item)
    {
        // Parts are joined with no separator, so City "Paris", CountryName "France", CountryCode
        // "FR" gives "ParisFranceFR". Country "France" with "FR" gives "FranceFR", while its
        // Double VPN speciality gives "FranceFRSpecialityDouble", so the same country in different
        // groups gets distinct keys. Arms are tried top to bottom. Unlisted types fall back to
        // their type name, so all items of such a type share one key.
        return item switch
        {
            Server server => server.Name,
            City city => city.Name + city.CountryName + city.CountryCode,
            Country country => country.Name + country.CountryCode,
            SpecialityFastestCountry { Group: ServerGroups.Onion } x => x.Country.Name + "SpecialityFastestOnion",
            SpecialityCountry { Group: ServerGroups.Onion } x => x.Country.Name + "SpecialityOnion",
            SpecialityCity { Group: ServerGroups.Onion } x => x.City.Name + x.City.CountryName + x.City.CountryCode + "SpecialityOnion",
            SpecialityServer { Group: ServerGroups.Onion } x => x.Server.Name + "SpecialityOnion",
            SpecialityFastestCountry { Group: ServerGroups.Double } x => x.Country.Name + "SpecialityFastestDouble",
            SpecialityCountry { Group: ServerGroups.Double } x => x.Country.Name + x.Country.CountryCode + "SpecialityDouble",
            SpecialityCity { Group: ServerGroups.Double } x => x.City.Name + x.City.CountryName + x.City.CountryCode + "SpecialityDouble",
            SpecialityServer { Group: ServerGroups.Double } x => x.Server.Name + "SpecialityDouble",
            SpecialityFastestCountry { Group: ServerGroups.Obfuscated } x => x.Country.Name + "SpecialityFastestObfuscated",
            SpecialityCountry { Group: ServerGroups.Obfuscated } x => x.Country.Name + x.Country.CountryCode + "SpecialityObfuscated",
            SpecialityCity { Group: ServerGroups.Obfuscated } x => x.City.Name + x.City.CountryName + "SpecialityObfuscated",
            SpecialityServer { Group: ServerGroups.Obfuscated } x => x.Server.Name + "SpecialitySpecialityObfuscated",
            DedicatedIpServer serverDescription => serverDescription.Server.Name + "DedicatedIpServer",
            _ => item.GetType().Name
        };
    }

    private IConnectionTargetGroupKey OnGroup(IConnectionTarget item)
    {
        // Each item must fit one arm: a speciality item whose Group is none of the three listed,
        // or any unlisted type, throws NotSupportedException while grouping.
        return item switch
        {
            Server => _countryGroupKey,
            City => _countryGroupKey,
            Country => _countryGroupKey,
            SpecialityCountry { Group: ServerGroups.Obfuscated } => _obfuscatedGroupKey,
            SpecialityCity { Group: ServerGroups.Obfuscated } => _obfuscatedGroupKey,
            SpecialityServer { Group: ServerGroups.Obfuscated } => _obfuscatedGroupKey,
            SpecialityCountry { Group: ServerGroups.Double } => _doubleVpnGroupKey,
            SpecialityCity { Group: ServerGroups.Double } => _doubleVpnGroupKey,
            SpecialityServer { Group: ServerGroups.Double } => _doubleVpnGroupKey,
            SpecialityCountry { Group: ServerGroups.Onion } => _onionOverVpn,
            SpecialityCity { Group: ServerGroups.Onion } => _onionOverVpn,
            SpecialityServer { Group: ServerGroups.Onion } => _onionOverVpn,
            DedicatedIpServer => _dedicatedIpGroupKey,
            _ => throw new NotSupportedException($"{item} not supported in {nameof(OnGroup)}")
        };
    }

    private string OnGroupSort(IConnectionTargetGroupKey item)
    {
        return item switch
        {
            CountryGroupKey => "#1",
            DedicatedIpGroupKey => "#2",
            ObfuscatedGroupKey => "#5",
            DoubleVpnGroupKey => "#6",
            OnionOverVpnGroupKey => "#7",
            _ => throw new NotSupportedException($"{item} not supported in {nameof(OnGroupSort)}")
        };
    }

    private IComparable OnItemSort(IConnectionTarget item)
    {
        // Item order is fully delegated, so the order inside each group follows whatever
        // comparable the provider returns.
        return _serverListSearchComparableProvider.GetConnectionTargetComparable(item);
    }

    private bool OnGroupFilter(
        IGrouping<IConnectionTargetGroupKey, IConnectionTarget> group,
        string filter)
    {
        return group switch
        {
            CountryGroup =>
                filter.IsNullOrWhiteSpace() ||
                Source.OfType<Country>().Any(x => _searchFilter.Matches(x, filter)) ||
                Source.OfType<City>().Any(x => _searchFilter.Matches(x, filter)) ||
                Source.OfType<Server>().Any(x => _searchFilter.Matches(x, filter)),
            DedicatedIpGroup =>
                filter.IsNullOrWhiteSpace() ||
                Source.OfType<DedicatedIpServer>().Any(x => _searchFilter.Matches(x, filter)),
            ObfuscatedGroup =>
                filter.IsNullOrWhiteSpace() ||
                Source.OfType<SpecialityCountry>()
                    .Any(x => _searchFilter.Matches(x, filter) && x.Group == ServerGroups.Obfuscated) ||
                Source.OfType<SpecialityCity>()
                    .Any(x => _searchFilter.Matches(x, filter) && x.Group == ServerGroups.Obfuscated) ||
                Source.OfType<SpecialityServer>()
                    .Any(x => _searchFilter.Matches(x, filter) && x.Group == ServerGroups.Obfuscated),
            OnionOverVpnGroup =>
                filter.IsNullOrWhiteSpace() ||
                Source.OfType<SpecialityCountry>()
                    .Any(x => _searchFilter.Matches(x, filter) && x.Group == ServerGroups.Onion) ||
                Source.OfType<SpecialityCity>()
                    .Any(x => _searchFilter.Matches(x, filter) && x.Group == ServerGroups.Onion) ||
                Source.OfType<SpecialityServer>()
                    .Any(x => _searchFilter.Matches(x, filter) && x.Group == ServerGroups.Onion),
            DoubleVpnGroup =>
                filter.IsNullOrWhiteSpace() ||
                Source.OfType<SpecialityCountry>()
                    .Any(x => _searchFilter.Matches(x, filter) && x.Group == ServerGroups.Double) ||
                Source.OfType<SpecialityCity>()
                    .Any(x => _searchFilter.Matches(x, filter) && x.Group == ServerGroups.Double) ||
                Source.OfType<SpecialityServer>()
                    .Any(x => _searchFilter.Matches(x, filter) && x.Group == ServerGroups.Double),
            _ => false
        };
    }

    internal static ServerGroup GetConnectedCategory(UiConnectParameters? connectionParameters)
    {
        // Null parameters or unlisted connection types give Standard. In the middle arm the
        // parameters can't be null, because a non-null ConnectionType was matched.
        return connectionParameters?.ConnectionType switch
        {
            ConnectionType.Meshnet => ServerGroups.Incompatible,
            ConnectionType.Direct or
                ConnectionType.Recent or
                ConnectionType.Quick or
                ConnectionType.Favorite => connectionParameters.Query.ServerGroup,
            _ => ServerGroups.Standard
        };
    }
}
