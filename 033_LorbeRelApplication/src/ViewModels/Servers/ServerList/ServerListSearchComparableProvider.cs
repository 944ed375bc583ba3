/*
 * Supplies the sort key for each kind of connection target in the server list search. OnAfterInit
 * loads four sort types, one per group, from the local settings store, and the sort view model may
 * overwrite them later. IsSearchInputEmpty has a public setter and is not set here. When a group
 * is sorted by popularity and the search text is empty, a country or speciality country returns
 * the object itself, so its own comparison decides the order. Otherwise the key is a display name
 * or server name string, which gives name order.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.DedicatedIp;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.Speciality;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Models.Servers;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using Country = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Country;
using City = LorbeRel.Application.ViewModels.Servers.ServerList.Models.City;
using Server = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

/// <summary>
/// Provides an efficient way to sort any derived types of <see cref="IConnectionTarget"/> based on specified criteria.
/// </summary>
public class ServerListSearchComparableProvider : IAfterInit, IServerListSearchComparableProvider
{
    private readonly ISettings _settings;
    /// <summary>
    /// Settings scope. Combined with the ServerListSort prefix in the constructor, it points at the
    /// same keys that ServerListSortViewModel reads and writes.
    /// </summary>
    private const string SettingsKey = "local";

    /// <summary>
    /// Any search text forces name order for every target kind, whatever sort types are chosen.
    /// </summary>
    public bool IsSearchInputEmpty { get; set; }

    public ServerListSortType CountryGroupSortType { get; set; }

    public ServerListSortType ObfuscatedGroupSortType { get; set; }

    public ServerListSortType DoubleVpnGroupSortType { get; set; }

    public ServerListSortType OnionOverVpnGroupSortType { get; set; }

    /// <summary>
    /// Reads the sort choices from the local store under the ServerListSort prefix, where
    /// ServerListSortViewModel writes them.
    /// </summary>
    public ServerListSearchComparableProvider(ISettings settings)
    {
        _settings = settings.Create(SettingsKey, new SettingsPrefix(ServerListSortConfig.SectionKey));
    }

    /// <summary>
    /// Until this runs, the four sort properties hold the enum's default value.
    /// </summary>
    public async Task OnAfterInit()
    {
        CountryGroupSortType = await _settings.Get<ServerListSortType>(nameof(ServerListSortConfig.CountryGroupSortType));
        ObfuscatedGroupSortType = await _settings.Get<ServerListSortType>(nameof(ServerListSortConfig.ObfuscatedGroupSortType));
        DoubleVpnGroupSortType = await _settings.Get<ServerListSortType>(nameof(ServerListSortConfig.DoubleVpnGroupSortType));
        OnionOverVpnGroupSortType = await _settings.Get<ServerListSortType>(nameof(ServerListSortConfig.OnionOverVpnGroupSortType));
    }

    public IComparable GetConnectionTargetComparable(IConnectionTarget item)
    {
        switch (item)
        {
            case Country country:
                // Example: with the country group set to Popularity and an empty search box, the
                // Country object is returned. With AToZ, or once the user has typed anything, its
                // DisplayName string is returned.
                return CountryGroupSortType != ServerListSortType.Popularity || !IsSearchInputEmpty ? country.DisplayName : country; // sorts dynamically based on search input
            // The guarded case must come before the unguarded case for the same type, because the
            // first matching pattern wins.
            case SpecialityFastestCountry fastestCountry when (ObfuscatedSortTypeIsPopularityAndServerGroupIsObfuscated(fastestCountry.Group) ||
                                                               DoubleVpnSortTypeIsPopularityAndServerGroupIsDouble(fastestCountry.Group) ||
                                                               OnionOverVpnSortTypeIsPopularityAndServerGroupIsOnion(fastestCountry.Group))
                     && IsSearchInputEmpty:
                return fastestCountry.Country;
            case SpecialityFastestCountry fastestCountry:
                // The number is compared as text, so an Order of 10 sorts ahead of 9.
                return fastestCountry.Country.Order.ToString();
            case SpecialityCountry specialityCountry when (ObfuscatedSortTypeIsPopularityAndServerGroupIsObfuscated(specialityCountry.Group) ||
                                                           DoubleVpnSortTypeIsPopularityAndServerGroupIsDouble(specialityCountry.Group) ||
                                                           OnionOverVpnSortTypeIsPopularityAndServerGroupIsOnion(specialityCountry.Group))
                     && IsSearchInputEmpty:
                return specialityCountry.Country;
            // Follows the same popularity rule as plain countries, but the sort type is taken from
            // the entry's own group.
            case SpecialityCountry specialityCountry:
                return specialityCountry.Country.DisplayName;
            // Cities, servers, their speciality forms and dedicated IP servers always sort by
            // name, whatever the sort type or search input.
            case City city:
                return city.DisplayName;
            case Server server:
                return server.Name;
            case SpecialityCity specialityCity:
                return specialityCity.City.DisplayName;
            case SpecialityServer specialityServer:
                return specialityServer.Server.Name;
            case DedicatedIpServer specialityServer:
                return specialityServer.DisplayName;
            default:
                throw new NotSupportedException($"{item} not supported in {nameof(GetConnectionTargetComparable)}");
        }
    }

    private bool ObfuscatedSortTypeIsPopularityAndServerGroupIsObfuscated(ServerGroup group)
    {
        return ObfuscatedGroupSortType == ServerListSortType.Popularity && group == ServerGroup.Obfuscated;
    }

    private bool DoubleVpnSortTypeIsPopularityAndServerGroupIsDouble(ServerGroup group)
    {
        return DoubleVpnGroupSortType == ServerListSortType.Popularity && group == ServerGroup.Double;
    }

    private bool OnionOverVpnSortTypeIsPopularityAndServerGroupIsOnion(ServerGroup group)
    {
        return OnionOverVpnGroupSortType == ServerListSortType.Popularity && group == ServerGroup.Onion;
    }
}
