/*
 * Builds the grouped server list shown in the UI from the server store and keeps each server's
 * connection state in step with the VPN. UpdateServers turns every stored server description into
 * a Server, groups servers into cities, groups cities into countries, and derives specialty groups
 * from the countries' types. It then merges the combined flat list into Source, matching items by
 * GetConnectionTargetIdentifier and using UpdateConnectionTarget as the update callback. Options
 * tells the grouped collection how to bucket, order and filter Source: with no search text only
 * countries and specialty groups show, and a search can also reveal matching cities and servers.
 * The VPN and connection state handlers only mark servers already present in Source.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melranex.UI.Controls.Collections;
using LorbeRel.Application.Collections;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.UIServices.Connection.State;
using LorbeRel.Application.ViewModels.FileSharing.Extensions;
using LorbeRel.Application.ViewModels.Servers.ServerList.Grouping;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Resources;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using static LorbeRel.Application.ViewModels.FileSharing.Extensions.MergeExtensions;
using ConnectionState = LorbeRel.Application.ViewModels.Servers.ServerList.Models.ConnectionState;
using City = LorbeRel.Application.ViewModels.Servers.ServerList.Models.City;
using Country = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Country;
using Server = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class ServerListProvider
    : IConnectionTargetProvider,
        IUiEventHandler<UpdateServers>,
      ISubscribedEventHandler<VpnConnectionStateChanged>,
      ISubscribedEventHandler<ConnectionStateChanged>,
      ISubscribedEventHandler<DedicatedIpServerListUpdateRequested>
{
    /// <summary>
    /// Each group key is created once. OnGroup always returns these same instances, so every item
    /// of one kind falls under one key object. The country and specialty keys are also listed in
    /// Predefined.
    /// </summary>
    private readonly ServersGroupKey _serversGroupKey = new()
    {
        Title = TranslationKeys.ServersTabHeader
    };

    private readonly CityGroupKey _cityGroupKey = new()
    {
        Title = TranslationKeys.CitiesTabHeader
    };

    private readonly CountryGroupKey _countryGroupKey = new()
    {
        Title = TranslationKeys.CountriesTabHeader,
        AutomationId = "ServerList_CountriesTabHeader"
    };

    private readonly SpecialtyServersGroupKey _specialtyServersGroupKey = new()
    {
        Title = TranslationKeys.SpecialtyServersTabHeader,
        AutomationId = "ServerList_SpecialtyServersTabHeader"
    };
    private readonly IServerStore _serverStore;
    private readonly IUserDedicatedIpProvider _userDedicatedIpProvider;
    private readonly IUiConnectionParametersBuilder<IVpnTarget> _uiConnectionParametersBuilder;
    private readonly IConnectionStateService _connectionStateService;
    private readonly ICountryAliasProvider _countryAliasProvider;
    private readonly IEventFacade _eventFacade;

    public ServerListProvider(
        IServerStore serverStore,
        IUserDedicatedIpProvider userDedicatedIpProvider,
        IUiConnectionParametersBuilder<IVpnTarget> uiConnectionParametersBuilder,
        IConnectionStateService connectionStateService,
        ICountryAliasProvider countryAliasProvider,
        IEventFacade eventFacade)
    {
        _serverStore = serverStore;
        _userDedicatedIpProvider = userDedicatedIpProvider;
        _uiConnectionParametersBuilder = uiConnectionParametersBuilder;
        _connectionStateService = connectionStateService;
        _countryAliasProvider = countryAliasProvider;
        _eventFacade = eventFacade;

        // The grouped collection drives the callbacks below: OnGroup buckets items, OnGroupSort
        // orders the groups, OnGroupFilter hides whole groups, and OnItemSort and OnItemFilter
        // order and filter the items inside them. Factory maps each key type to its group class,
        // and OnGroupFilter later switches on those classes.
        Options = new GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget>
        {
            Group = new GroupOptions<IConnectionTargetGroupKey, IConnectionTarget>
            {
                Selector = OnGroup,
                Sort = new SortDescription<IConnectionTargetGroupKey>
                {
                    Selector = OnGroupSort
                },

                Predefined = new HashSet<IConnectionTargetGroupKey>
                {
                    _countryGroupKey,
                    _specialtyServersGroupKey
                },

                Filter = new FilterDescription<IGrouping<IConnectionTargetGroupKey, IConnectionTarget>, string>
                {
                    Predicate = OnGroupFilter
                },

                Factory = x => x switch
                {
                    CountryGroupKey country => new CountryGroup(country),
                    CityGroupKey city => new CityGroup(city),
                    ServersGroupKey servers => new ServersGroup(servers),
                    SpecialtyServersGroupKey specialtyServer => new SpecialtyServersGroup(specialtyServer),
                    _ => new ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>(x)
                }
            },

            Item = new ItemOptions<IConnectionTarget>
            {
                Sort = new SortDescription<IConnectionTarget>
                {
                    Selector = OnItemSort
                },

                Filter = new FilterDescription<IConnectionTarget, string>
                {
                    Predicate = OnItemFilter
                }
            }
        };
    }

    public GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget> Options { get; }

    /// <summary>
    /// Flat list of servers, cities, countries and specialty groups together. Grouping is applied
    /// on top of it through Options.
    /// </summary>
    public ObservableRangeCollection<IConnectionTarget> Source { get; } = [];

    /// <summary>
    /// Accepts the four model types and the VPN server target, plus the four group keys used in
    /// Options.
    /// </summary>
    public bool IsItemSupported(object item)
    {
        return item is VpnServerConnectionTarget
               or ServersGroupKey
               or CityGroupKey
               or CountryGroupKey
               or SpecialtyServersGroupKey
               or City
               or Country
               or Server
               or SpecialtyGroup;
    }

    /// <summary>
    /// Targets that do not implement IVpnTarget are ignored without error. The parameters are
    /// awaited first, then the request is published without waiting for it, using
    /// CancellationToken.None so the caller's lifetime cannot cancel it.
    /// </summary>
    public async Task Connect(IConnectionTarget item, ConnectionSource source, bool isSearch = false)
    {
        if (item is not IVpnTarget connectionTarget)
        {
            return;
        }

        var parameters = await _uiConnectionParametersBuilder.Build(connectionTarget, source, isSearch);

        _eventFacade.PublishAndForget(new LegacyConnectionRequested(parameters), CancellationToken.None);
    }

    /// <summary>
    /// An explicit update request and a dedicated IP list change both rebuild the whole list the
    /// same way. The token is not passed on.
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
  /// The build order matters: cities are grouped from servers, countries from cities, and specialty
  /// groups from countries plus servers. All four arrays are concatenated into one list so a single
  /// merge updates Source. ServerListUpdated is published only after the merge has run.
  /// </summary>
  private async Task UpdateServers()
    {
      var allServers = await _serverStore.GetAll();
      var servers = GetGroupedServers(allServers);
      var cities = GetGroupedCities(servers);
      var countries = GetGroupedCountries(cities);
      var specialtyGroups = GetSpecialtyGroup(countries, servers);

      Source.MergeFrom(
         servers
            .Concat<IConnectionTarget>(cities)
            .Concat(countries)
            .Concat(specialtyGroups)
            .ToArray(),
         new MergeSettings<IConnectionTarget, IConnectionTarget, string>(
            GetConnectionTargetIdentifier,
            GetConnectionTargetIdentifier,
            x => [x],
            UpdateConnectionTarget));

      _eventFacade.PublishAndForget(new ServerListUpdated());
    }

    /// <summary>
    /// Copies fresh data from a newly built item onto the matching item already in Source. Items
    /// with equal identifiers but different types are left untouched. For servers only IsOverloaded
    /// is copied, so fields such as ConnectionState keep the values the state handlers set.
    /// </summary>
    private void UpdateConnectionTarget(IConnectionTarget source, IConnectionTarget target)
    {
        if (source.GetType() != target.GetType())
        {
            return;
        }

        switch (source)
        {
            case Server server:
            {
                var serverTarget = (Server)target;
                serverTarget.IsOverloaded = server.IsOverloaded;
                break;
            }

            // Nested collections are merged by the same identifiers with an empty update callback,
            // so nested items that already match are not refreshed here.
            case City city:
            {
                var cityTarget = (City)target;
                cityTarget.Servers.MergeFrom(city.Servers.ToArray(),
                    new MergeSettings<Server, Server, string>(
                        GetConnectionTargetIdentifier,
                        GetConnectionTargetIdentifier,
                        x => [x],
                        (_, __) => { }));
                break;
            }

            case Country country:
            {
                var countryTarget = (Country)target;
                countryTarget.Cities.MergeFrom(
                    country.Cities.ToArray(),
                    new MergeSettings<City, City, string>(
                        GetConnectionTargetIdentifier,
                        GetConnectionTargetIdentifier,
                        x => [x],
                        (_, __) => { }));
                break;
            }

            // For specialty groups only Countries and Caption are carried over onto the existing
            // group.
            case SpecialtyGroup specialtyGroup:
            {
                var specialtyGroupTarget = (SpecialtyGroup)target;
                specialtyGroupTarget.Countries.MergeFrom(
                    specialtyGroup.Countries.ToArray(),
                    new MergeSettings<Country, Country, string>(
                        GetConnectionTargetIdentifier,
                        GetConnectionTargetIdentifier,
                        x => [x],
                        (_, __) => { }));
                specialtyGroupTarget.Caption = specialtyGroup.Caption;
                break;
            }
        }
    }

    /// <summary>
    /// Servers are keyed by Name alone, which the VPN handler also uses to find the active server.
    /// A city key joins its name, country name and country code; for example "Zurich",
    /// "Switzerland", "CH" gives "ZurichSwitzerlandCH". A specialty group is keyed by its enum
    /// type. Anything else falls back to its type name.
    /// </summary>
    private string GetConnectionTargetIdentifier(IConnectionTarget item) =>
        item switch
        {
            Server server => server.Name,
            City city => $"{city.Name}{city.CountryName}{city.CountryCode}",
            Country country => $"{country.Name}{country.CountryCode}",
            SpecialtyGroup specialtyGroup => specialtyGroup.Type.ToString(),
            _ => item.GetType().Name
        };

    private SpecialtyGroup[] GetSpecialtyGroup(Country[] countries, IEnumerable<Server> servers)
    {
        return Enum.GetValues(typeof(ServerGroup)).Cast<ServerGroup>()
            .Where(serverGroup => serverGroup is not (ServerGroup.Standard or ServerGroup.P2P))
            .OrderBy(serverGroup => serverGroup.GetEnumCustomOrder())
            .Select(serverGroup => (ServerGroup: serverGroup,
                Countries: countries.Where(s => s.Types.Contains(serverGroup)).ToArray()))
            .Where(group => group switch
            {
                { Countries.Length: > 0 } => true,
                { ServerGroup: ServerGroup.Obfuscated } => true,
                _ => false
            })
            .Select(group =>
            {
                var serverGroup = new SpecialtyGroup
                {
                    Type = group.ServerGroup,
                    Countries = new ObservableRangeCollection<Country>(group.Countries),
                    Servers = new ObservableRangeCollection<Server>(
                        servers.Where(x => x.Types.Contains(group.ServerGroup))),
                    AutomationId = group.ServerGroup.GetAutomationId()
                };


                if (group.ServerGroup == ServerGroup.Obfuscated)
                {
                    serverGroup.Caption = ShouldShowCaption()
                        ? GetCaptionForServerGroup()
                        : TranslationKeys.Obfuscated;
                }

                return serverGroup;
            })
            .ToArray();
    }

    /// <summary>
    /// Servers are grouped on a five-part key of city name, country name, country code, city id and
    /// country id. Two servers whose city names match but whose CityId differs therefore form two
    /// separate cities.
    /// </summary>
    private static City[] GetGroupedCities(IEnumerable<Server> servers)
    {
        return servers.GroupBy(s => (s.CityName, s.CountryName, s.CountryCode, s.Description.MetaData.CityId, s.Description.MetaData.CountryId))
            .Select(cityGroup => new City
            {
                CityId = cityGroup.Key.CityId,
                CountryId = cityGroup.Key.CountryId,
                Name = cityGroup.Key.CityName,
                CountryName = cityGroup.Key.CountryName,
                Servers = new ObservableRangeCollection<Server>(cityGroup),
                CountryCode = cityGroup.Key.CountryCode
            })
            .ToArray();
    }

    /// <summary>
    /// Cities sharing country name, code and id form one country, and the country keeps its cities
    /// in grouping order.
    /// </summary>
    private static Country[] GetGroupedCountries(IEnumerable<City> cities)
    {
        return cities
            .GroupBy(s => (s.CountryName, s.CountryCode, s.CountryId))
            .Select(countryGroup => new Country
            {
                CountryId = countryGroup.Key.CountryId,
                Name = countryGroup.Key.CountryName,
                CountryCode = countryGroup.Key.CountryCode,
                Cities = new ObservableRangeCollection<City>(countryGroup)
            })
            .ToArray();
    }

    /// <summary>
    /// Every newly built server starts with ConnectionState.Default. The active state is applied
    /// only by the VPN handler.
    /// </summary>
    private static Server[] GetGroupedServers(IEnumerable<ServerDescription> allServers)
    {
        return allServers.Select(sd => new Server
            {
                Description = sd,
                Name = sd.ServerConnectRelatedInfo.Name,
                IsVirtual = sd.MetaData.IsVirtualServer,
                IsOverloaded = sd.MetaData.IsOverloaded(),
                Types = sd.MetaData.Categories,
                ConnectionState = ConnectionState.Default,
                CountryName = sd.MetaData.CountryName,
                CityName = sd.MetaData.CityName,
                CountryCode = sd.MetaData.CountryCode
            })
            .ToArray();
    }

    /// <summary>
    /// Any item of another type throws, so Source must only ever hold the four model types.
    /// </summary>
    private IConnectionTargetGroupKey OnGroup(IConnectionTarget item) => item switch
    {
        Server => _serversGroupKey,
        City => _cityGroupKey,
        Country => _countryGroupKey,
        SpecialtyGroup => _specialtyServersGroupKey,
        _ => throw new NotSupportedException($"{item} not supported in {nameof(OnGroup)}")
    };

    /// <summary>
    /// Groups are ordered by string comparison of these labels, which puts countries first, then
    /// cities, specialty groups and servers.
    /// </summary>
    private IComparable OnGroupSort(IConnectionTargetGroupKey item) => item switch
    {
        CountryGroupKey => "#1",
        CityGroupKey => "#2",
        SpecialtyServersGroupKey => "#3",
        ServersGroupKey => "#5",
        _ => throw new NotSupportedException($"{item} not supported in {nameof(OnGroupSort)}")
    };

    /// <summary>
    /// Specialty groups sort by their enum display value. Everything else sorts by its name.
    /// </summary>
    private IComparable OnItemSort(IConnectionTarget item) => item switch
    {
        Country country => country.Name,
        SpecialtyGroup specialtyGroup => specialtyGroup.Name.GetEnumValue(),
        City city => city.Name,
        Server server => server.Name,
        _ => throw new NotSupportedException($"{item} not supported in {nameof(OnItemSort)}")
    };

    /// <summary>
    /// With blank search text only countries and specialty groups pass. Country searches also match
    /// the code and any alias. Servers are searched only when the text contains '#' or a digit. For
    /// example, "ch#12" can match a server name, but "zurich" never looks at servers.
    /// </summary>
    private bool OnItemFilter(IConnectionTarget item, string filter) => filter.IsNullOrWhiteSpace()
        ? item is not (Server or City)
        : item switch
        {
            SpecialtyGroup specialtyGroup => specialtyGroup.Name.GetEnumValue().ContainsIgnoringCase(filter),
            Country country => country.Name.ContainsIgnoringCase(filter) ||
                               country.CountryCode.ContainsIgnoringCase(filter) ||
                               _countryAliasProvider.HasMatchingAlias(country.CountryCode, filter),
            City city => city.Name.ContainsIgnoringCase(filter),
            Server server => (filter.Contains('#') ||
                              filter.Any(char.IsDigit)) &&
                             server.Name.ContainsIgnoringCase(filter),
            _ => false
        };

    /// <summary>
    /// Group visibility is derived from Source, not from the group's own contents. Country and
    /// specialty groups show when the text is blank. City and server groups need text. With text, a
    /// group shows when any Source item of its kind passes OnItemFilter.
    /// </summary>
    private bool OnGroupFilter(IGrouping<IConnectionTargetGroupKey, IConnectionTarget> group, string filter) => group switch
    {
        SpecialtyServersGroup => filter.IsNullOrWhiteSpace() || Source.OfType<SpecialtyGroup>().Any(x => OnItemFilter(x, filter)),
        CountryGroup => filter.IsNullOrWhiteSpace() || Source.OfType<Country>().Any(x => OnItemFilter(x, filter)),
        CityGroup => !filter.IsNullOrWhiteSpace() && Source.OfType<City>().Any(x => OnItemFilter(x, filter)),
        ServersGroup => !filter.IsNullOrWhiteSpace() && Source.OfType<Server>().Any(x => OnItemFilter(x, filter)),
        _ => false
    };

    /// <summary>
    /// True when the user lacks either dedicated IPs or a dedicated IP subscription.
    /// </summary>
    private bool ShouldShowCaption()
    {
        return _userDedicatedIpProvider.UserHasDedicatedIps == false
               || _userDedicatedIpProvider.UserHasDedicatedIpServiceSubscription == false;
    }

  private TranslationKeys GetCaptionForServerGroup()
  {
      return ShouldShowCaptionForNoDedicatedIpPicked()
        ? TranslationKeys.VpnServersListSpecialtyGroupCaptionNoIpPicked
        : TranslationKeys.VpnServersListSpecialtyGroupCaptionIpPicked;
  }
  /// <summary>
  /// True only when the user has a subscription but no dedicated IPs.
  /// </summary>
  private bool ShouldShowCaptionForNoDedicatedIpPicked()
  {
      var provider = _userDedicatedIpProvider;
      return provider != null
              && provider.UserHasDedicatedIps == false
              && provider.UserHasDedicatedIpServiceSubscription;
  }

    /// <summary>
    /// Disconnecting is shown as Connecting. Disconnected and None become Paused when the
    /// connection service reports Paused. All marked servers are first reset to Default, so at most
    /// the active server carries a state afterwards. The active server is found by name, the same
    /// key used for merging.
    /// </summary>
    public Task Handle(
        VpnConnectionStateChanged notification,
        CancellationToken cancellationToken)
    {
        var connectionState = notification.State.State switch
        {
            LorbeRel.Core.Models.Vpn.VpnState.Disconnecting or LorbeRel.Core.Models.Vpn.VpnState.Connecting =>
                ServerVpnState.Connecting,

            LorbeRel.Core.Models.Vpn.VpnState.Connected =>
                ServerVpnState.Connected,

            LorbeRel.Core.Models.Vpn.VpnState.Disconnected or LorbeRel.Core.Models.Vpn.VpnState.None =>
                _connectionStateService.State.State == Connection.States.ConnectionState.Paused
                    ? ServerVpnState.Paused
                    : ServerVpnState.Disconnected,

            _ => ServerVpnState.Unknown
        };

        Source.OfType<Server>()
            .Where(x => x.ConnectionState.VpnState != ServerVpnState.Default)
            .ForEach(x => x.ConnectionState = ConnectionState.Default);

        if (notification.State.ActiveServer is null || connectionState == ServerVpnState.Default)
        {
            return Task.CompletedTask;
        }

        var activeServerName = notification.State.ActiveServer.ServerConnectRelatedInfo.Name;

        var activeServer = Source.OfType<Server>()
            .FirstOrDefault(x => x.Name == activeServerName);

        if (activeServer is not null)
        {
            activeServer.ConnectionState = new(connectionState, GetConnectedCategory(notification));
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// A full disconnect clears servers still shown as Paused. Other states are left to the VPN
    /// state handler.
    /// </summary>
    public Task Handle(
        ConnectionStateChanged notification,
        CancellationToken cancellationToken)
    {
        if (_connectionStateService.State.State == Connection.States.ConnectionState.Disconnected)
        {
            Source.OfType<Server>()
                .Where(x => x.ConnectionState.VpnState == ServerVpnState.Paused)
                .ForEach(x => x.ConnectionState = ConnectionState.Default);
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// For the four listed connection types the state's ServerCategory is used. Any other type, or
    /// missing connection parameters, gives Standard.
    /// </summary>
    private ServerGroup GetConnectedCategory(VpnConnectionStateChanged notification) =>
        notification.State.ConnectionParameters?.ConnectionType switch
        {
            ConnectionType.Dedicated or ConnectionType.Standard or ConnectionType.Server or ConnectionType.SpecialtyServer => notification.State.ServerCategory(),

            _ => ServerGroup.Standard
        };
}
