/*
 * Keeps a flat list of VPN connection targets (servers, cities, countries and specialty groups),
 * lets a grouped collection split it into titled sections, and connects to a chosen target. On an
 * UpdateServers event, server descriptions from the store become Server models. Those servers are
 * grouped into cities, the cities into countries, and both feed the specialty groups. Everything
 * is then merged into Source by string identifier, so objects already in Source are updated rather
 * than replaced. The Options callbacks choose each item's section, the section and item order, and
 * search filtering. The section filters read Source, so they reflect the latest merge. VPN state
 * events mark the connected server or reset every server's state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Autofac.Features.Indexed;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Audit.Contracts.Enums;
using BrareVan.LorbeRel.Audit.Contracts.Events.Application;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Application.Collections;
using LorbeRel.Application.Collections.Interfaces;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Grouping;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Models;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using LorbeRel.Controls.Backlight;
using Melranex.UI.Controls.Collections;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LorbeRel.Application.ViewModels.FileSharing.Extensions;
using LorbeRel.Shared;
using IConnectionTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IConnectionTarget;
using IVpnTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IVpnTarget;
using City = LorbeRel.Application.ViewModels.Dashboard.ServerList.Models.City;
using Country = LorbeRel.Application.ViewModels.Dashboard.ServerList.Models.Country;
using Server = LorbeRel.Application.ViewModels.Dashboard.ServerList.Models.Server;


namespace LorbeRel.Application.ViewModels.Dashboard.ServerList;

public class ServerListProvider :
    IConnectionTargetProvider,
    IUiEventHandler<UpdateServers>,
    ISubscribedEventHandler<VpnConnectionStateChanged>
{
    private readonly IServerStore _serverStore;
    private readonly IUserDedicatedIpProvider _userDedicatedIpProvider;
    private readonly IUiConnectionParametersBuilder<IVpnTarget> _uiConnectionParametersBuilder;
    private readonly IVpnConnectionController _vpnConnectionController;

    /// <summary>
    /// Each kind of item gets one shared key instance, and OnGroup returns that same instance for
    /// every item of its kind. All servers therefore fall into a single section, as do all cities,
    /// all countries and all specialty groups.
    /// </summary>
    private readonly ServersGroupKey _serversGroupKey = new() { Title = TranslationKeys.ServersTitle };
    private readonly CityGroupKey _cityGroupKey = new() { Title = TranslationKeys.Cities };
    private readonly CountryGroupKey _countryGroupKey = new() { Title = TranslationKeys.Countries };
    private readonly SpecialtyServersGroupKey _specialtyServersGroupKey = new() { Title = TranslationKeys.SpecialServers };

    /// <summary>
    /// Tells the grouped view how to turn Source into sections, built once in the constructor from
    /// the callbacks below.
    /// </summary>
    public GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget> Options { get; }
    /// <summary>
    /// Flat mix of Server, City, Country and SpecialtyGroup objects that UpdateConnectionTarget's
    /// merge fills and the VPN state handler scans for servers.
    /// </summary>
    public ObservableRangeCollection<IConnectionTarget> Source { get; } = new();

    public ServerListProvider(IServerStore serverStore,
        IUserDedicatedIpProvider userDedicatedIpProvider,
        IUiConnectionParametersBuilder<IVpnTarget> uiConnectionParametersBuilder,
        IVpnConnectionController vpnConnectionController)
    {
        _serverStore = serverStore;
        _userDedicatedIpProvider = userDedicatedIpProvider;
        _uiConnectionParametersBuilder = uiConnectionParametersBuilder;
        _vpnConnectionController = vpnConnectionController;
        // Group factory maps each key type to its own group class, and any other key gets a plain
        // ObservableGroup. OnGroupFilter depends on these classes, because it switches on the
        // group type rather than the key.
        Options = new GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget>()
        {
            Group = new GroupOptions<IConnectionTargetGroupKey, IConnectionTarget>()
            {
                Selector = OnGroup,
                Sort = new SortDescription<IConnectionTargetGroupKey>() { Selector = OnGroupSort },
                Predefined = new HashSet<IConnectionTargetGroupKey>()
                {
                    _countryGroupKey,
                    _specialtyServersGroupKey
                },
                Filter = new FilterDescription<IGrouping<IConnectionTargetGroupKey, IConnectionTarget>, string>() { Predicate = OnGroupFilter },
                Factory = x => x switch
                {
                    CountryGroupKey countryGroupKey => new CountryGroup(countryGroupKey),
                    CityGroupKey cityGroupKey => new CityGroup(cityGroupKey),
                    ServersGroupKey serversGroupKey => new ServersGroup(serversGroupKey),
                    SpecialtyServersGroupKey specialtyServersGroupKey => new SpecialtyServersGroup(specialtyServersGroupKey),
                    _ => new ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>(x)
                }
            },
            Item = new ItemOptions<IConnectionTarget>()
            {
                Sort = new SortDescription<IConnectionTarget>() { Selector = OnItemSort },
                Filter = new FilterDescription<IConnectionTarget, string>() { Predicate = OnItemFilter }
            }
        };
    }

    /// <summary>
    /// Accepts both connection targets and the group keys, so the view can route section headers
    /// and items to this provider alike.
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

    public async Task Connect(IConnectionTarget item)
    {
        // Only targets that implement IVpnTarget can be connected; any other target returns
        // without doing anything.
        if (item is not IVpnTarget vpnTarget)
        {
            return;
        }
        // Connection parameters are built from the target first, and the finished parameters are
        // then handed to the controller.
        var connectionParameters = await _uiConnectionParametersBuilder.Build(vpnTarget);
        await _vpnConnectionController.Connect(connectionParameters);
    }


    public Task Handle(UpdateServers notification, CancellationToken cancellationToken)
    {
        return UpdateServers();
    }

    /// <summary>
    /// Each stage reuses the objects of the stage before it. Cities hold the Server instances just
    /// built, countries hold those City instances, and specialty groups draw from the countries and
    /// servers.
    /// </summary>
    private async Task UpdateServers()
    {
        var allServers = await _serverStore.GetAll();
        var servers = GetGroupedServers(allServers);
        var cities = GetGroupedCities(servers);
        var countries = GetGroupedCountries(cities);
        var specialty = GetSpecialtyGroup(countries, servers);

        // Both sides of the merge are keyed by GetConnectionTargetIdentifier. A new item is
        // wrapped in a one-element array, and UpdateConnectionTarget is the callback supplied for
        // pairs that share a key.
        var settings = new MergeExtensions.MergeSettings<IConnectionTarget, IConnectionTarget, string>(
            GetConnectionTargetIdentifier, GetConnectionTargetIdentifier,
            x => new[] { x },
            UpdateConnectionTarget);

        // Servers, cities, countries and specialty groups are concatenated in that order into one
        // incoming list for the merge.
        Source.MergeFrom([.. servers, .. cities, .. countries, .. specialty], settings);
    }

    /// <summary>
    /// Copies fresh data onto the object already in Source. Identifiers from different types can
    /// coincide (a server named like a specialty type, say). The type check returns early in that
    /// case, so the casts below only run on matching types.
    /// </summary>
    private void UpdateConnectionTarget(IConnectionTarget source, IConnectionTarget target)
    {
        var sourceType = source.GetType();
        var targetType = target.GetType();
        if (sourceType != targetType)
        {
            return;
        }
        switch (source)
        {
            case Server sourceServer:
                ((Server)target).IsOverloaded = sourceServer.IsOverloaded;
                break;
            case City sourceCity:
                ((City)target).Servers.MergeFrom([.. sourceCity.Servers],
                    new MergeExtensions.MergeSettings<Server, Server, string>(
                        GetConnectionTargetIdentifier, GetConnectionTargetIdentifier,
                        x => new[] { x },
                        (_, _) => { }));
                break;
            case Country sourceCountry:
                ((Country)target).Cities.MergeFrom([.. sourceCountry.Cities],
                    new MergeExtensions.MergeSettings<City, City, string>(
                        GetConnectionTargetIdentifier, GetConnectionTargetIdentifier,
                        x => new[] { x },
                        (_, _) => { }));
                break;
            case SpecialtyGroup sourceSpecialtyGroup:
                var targetSpecialtyGroup = (SpecialtyGroup)target;
                targetSpecialtyGroup.Countries.MergeFrom([.. sourceSpecialtyGroup.Countries],
                    new MergeExtensions.MergeSettings<Country, Country, string>(
                        GetConnectionTargetIdentifier, GetConnectionTargetIdentifier,
                        x => new[] { x },
                        (_, _) => { }));
                targetSpecialtyGroup.Servers.MergeFrom([.. sourceSpecialtyGroup.Servers],
                    new MergeExtensions.MergeSettings<Server, Server, string>(
                        GetConnectionTargetIdentifier, GetConnectionTargetIdentifier,
                        x => new[] { x },
                        (_, _) => { }));
                // Caption is reassigned because it depends on the user's dedicated IP status at
                // rebuild time, not on the child lists.
                targetSpecialtyGroup.Caption = sourceSpecialtyGroup.Caption;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Keys are plain concatenations. A City "Paris" in "France" with code "FR" yields
    /// "ParisFranceFR", and that Country yields "FranceFR". A specialty group yields its enum name.
    /// Servers are keyed by name alone, so two descriptions with the same name share one key.
    /// </summary>
    private string GetConnectionTargetIdentifier(IConnectionTarget item) => item switch
    {
        Server server => server.Name,
        City city => city.Name + city.CountryName + city.CountryCode,
        Country country => country.Name + country.CountryCode,
        SpecialtyGroup specialtyGroup => specialtyGroup.Type.ToString(),
        _ => item.GetType().Name
    };

    private SpecialtyGroup[] GetSpecialtyGroup(IEnumerable<Country> countries, IEnumerable<Server> servers)
    {
        // Every ServerGroup value except Legacy is taken in GetEnumCustomOrder order and paired
        // with the countries whose Types include it. A group with no matching country is dropped,
        // except Dedicated, which is kept even when empty. The query is deferred until ToArray, so
        // the captions are computed then.
        var specialtyGroups =
            Enum.GetValues(typeof(ServerGroup))
                .Cast<ServerGroup>()
                .Where(serverGroup => serverGroup != ServerGroup.Legacy)
                .OrderBy(serverGroup => serverGroup.GetEnumCustomOrder())
                .Select(serverGroup => new { type = serverGroup, countries = countries.Where(s => s.Types.Contains(serverGroup)) })
                .Where(group => group.countries.Any() || group.type == ServerGroup.Dedicated)
                .Select(group =>
                {
                    var specialtyGroup = new SpecialtyGroup
                    {
                        Type = group.type,
                        Countries = new ObservableRangeCollection<Country>(group.countries),
                        Servers = new ObservableRangeCollection<Server>(
                            servers.Where(x => x.Types.Contains(group.type)))
                    };
                    // Caption outcomes: without a subscription the caption is the upsell text;
                    // with a subscription but no IPs it is PickYourServers; with both IPs and a
                    // subscription it is DedicatedIPNotAvailableSubtitle.
                    if (group.type == ServerGroup.Dedicated)
                    {
                        specialtyGroup.Caption = ShouldShowCaption()
                       ? GetCaptionForServerGroup()
                       : TranslationKeys.DedicatedIPNotAvailableSubtitle;
                    }
                    return specialtyGroup;
                });
        return specialtyGroups.ToArray();
    }

    private static City[] GetGroupedCities(IEnumerable<Server> servers)
    {
        // Servers share a city only when city name, country name, country code, city id and
        // country id all match. Two cities with the same name in different countries stay
        // separate.
        var cities = servers
            .GroupBy(s => (s.CityName, s.CountryName, s.CountryCode, s.Description.MetaData.CityId, s.Description.MetaData.CountryId))
            .Select(cityGroup => new City
            {
                CityId = cityGroup.Key.CityId,
                CountryId = cityGroup.Key.CountryId,
                Name = cityGroup.Key.CityName,
                CountryName = cityGroup.Key.CountryName,
                Servers = [.. cityGroup],
                CountryCode = cityGroup.Key.CountryCode
            });
        return cities.ToArray();
    }

    private static Country[] GetGroupedCountries(IEnumerable<City> cities)
    {
        // Cities are grouped into a country by name, code and id together. Each Country receives
        // the City instances themselves, not copies.
        var countries = cities
            .GroupBy(s => (s.CountryName, s.CountryCode, s.CountryId))
            .Select(countryGroup => new Country
            {
                CountryId = countryGroup.Key.CountryId,
                Name = countryGroup.Key.CountryName,
                CountryCode = countryGroup.Key.CountryCode,
                Cities = [..countryGroup]
            });
        return countries.ToArray();
    }

    private static Server[] GetGroupedServers(IEnumerable<ServerDescription> allServers)
    {
        // New servers start with ConnectionState.Default. Through the merge this only reaches
        // servers not already in Source, since matched ones keep their own state.
        var servers = allServers
            .Select(sd => new Server()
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
            });
        return servers.ToArray();
    }

    /// <summary>
    /// An item type without a section throws NotSupportedException instead of being silently
    /// dropped.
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
    /// Sections are ordered by comparing these strings, so countries come first, then cities, then
    /// specialty groups, then servers.
    /// </summary>
    private IComparable OnGroupSort(IConnectionTargetGroupKey item) => item switch
    {
        CountryGroupKey => "#1",
        CityGroupKey => "#2",
        SpecialtyServersGroupKey => "#4",
        ServersGroupKey => "#5",
        _ => throw new NotSupportedException($"{item} not supported in {nameof(OnGroupSort)}")
    };

    /// <summary>
    /// Within a section all items share one type, so each is ordered by its name string.
    /// </summary>
    private IComparable OnItemSort(IConnectionTarget item) => item switch
    {
        Country country => country.Name,
        SpecialtyGroup specialty => specialty.Name,
        City city => city.Name,
        Server server => server.Name,
        _ => throw new NotSupportedException($"{item} not supported in {nameof(OnItemSort)}")
    };

    /// <summary>
    /// With an empty or whitespace filter, only countries and specialty groups stay visible. With a
    /// search text, a server matches only if the text has a '#' or a digit and its name contains
    /// the text. For example, "us" matches a country with code "US" but no server, while "us#3" can
    /// match a server.
    /// </summary>
    private bool OnItemFilter(IConnectionTarget item, string filter)
    {
        if (filter.IsNullOrWhiteSpace())
        {
            return item is not Server and not City;
        }
        return item switch
        {
            SpecialtyGroup specialty => specialty.Name.ContainsIgnoringCase(filter),
            Country country => country.Name.ContainsIgnoringCase(filter) || country.CountryCode.ContainsIgnoringCase(filter),
            City city => city.Name.ContainsIgnoringCase(filter),
            Server server => (filter.Contains("#") || filter.Any(char.IsDigit)) && server.Name.ContainsIgnoringCase(filter),
            _ => false
        };
    }

    /// <summary>
    /// Country and specialty sections show when there is no search text or some item in them
    /// matches. City and server sections show only during a search, and only if Source holds a
    /// matching item of their type.
    /// </summary>
    private bool OnGroupFilter(IGrouping<IConnectionTargetGroupKey, IConnectionTarget> group,  string filter) => group switch
    {
        SpecialtyServersGroup => filter.IsNullOrWhiteSpace() || Source.OfType<SpecialtyGroup>().Any(x => OnItemFilter(x, filter)),
        CountryGroup => filter.IsNullOrWhiteSpace() || Source.OfType<Country>().Any(x => OnItemFilter(x, filter)),
        CityGroup => !filter.IsNullOrWhiteSpace() && Source.OfType<City>().Any(x => OnItemFilter(x, filter)),
        ServersGroup => !filter.IsNullOrWhiteSpace() && Source.OfType<Server>().Any(x => OnItemFilter(x, filter)),
        _ => false
    };

    /// <summary>
    /// Returns false only when the user has both dedicated IPs and the subscription. That is the
    /// case in which GetSpecialtyGroup uses DedicatedIPNotAvailableSubtitle.
    /// </summary>
    private bool ShouldShowCaption()
    {
        return !_userDedicatedIpProvider.UserHasDedicatedIps || !_userDedicatedIpProvider.UserHasDedicatedIpServiceSubscription;
    }

    private TranslationKeys GetCaptionForServerGroup()
    {
        return ShouldShowCaptionForNoDedicatedIpPicked()
            ? TranslationKeys.PickYourServers
            : TranslationKeys.LorberelDedicatedIpUpsellBody;
    }

    private bool ShouldShowCaptionForNoDedicatedIpPicked()
    {
        var userDedicatedIpDataProvider = _userDedicatedIpProvider;
        // When the provider is absent this returns false, which makes GetCaptionForServerGroup
        // choose the upsell text.
        if (userDedicatedIpDataProvider == null)
        {
            return false;
        }
        return !userDedicatedIpDataProvider.UserHasDedicatedIps && userDedicatedIpDataProvider.UserHasDedicatedIpServiceSubscription;
    }

    public Task Handle(VpnConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        if (notification.State.State == VpnState.Connected)
        {
            if (notification.State.ActiveServer is not null)
            {
                // The active description goes through the same mapping as the store data, so its
                // Name comes from ServerConnectRelatedInfo exactly like the servers in Source.
                // Matching is by that name.
                var activeServer = GetGroupedServers([notification.State.ActiveServer]).First();
                var serverToUpdate = Source.OfType<Server>().FirstOrDefault(x => x.Name == activeServer.Name);
                if (serverToUpdate is not null)
                {
                    serverToUpdate.ConnectionState = new ConnectionState(ServerVpnState.Connected, GetConnectedCategory(notification));
                }
            }
        }
        else
        {
            // Any state other than Connected resets every server in Source to
            // ConnectionState.Default.
            Source.OfType<Server>().ForEach(x => x.ConnectionState = ConnectionState.Default);
        }
        return Task.CompletedTask;
    }

    private ServerGroup GetConnectedCategory(VpnConnectionStateChanged notification)
    {
        var connectionType = notification.State.ConnectionParameters?.ConnectionType;
        // A category is reported only for connection types made through a category. Any other
        // type, including missing parameters, yields Legacy, the one value GetSpecialtyGroup
        // excludes.
        if (connectionType is ConnectionType.Category
            or ConnectionType.CategoryCountry
            or ConnectionType.CategoryCity
            or ConnectionType.CategoryServer)
        {
            return notification.State.ServerCategory();
        }
        return ServerGroup.Legacy;
    }

}
