using System;
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Application.Services.Servers;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.Speciality;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Service.Contracts.Models.Settings;
using Microsoft.Extensions.Options;
using LorbeRel.Shared;
using Melranex.UI.Controls.Collections;
using City = LorbeRel.Application.ViewModels.Servers.ServerList.Models.City;
using Country = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Country;
using Server = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server;


namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class CalroRioObfuscatedTabSourceHelper : ICalroRioObfuscatedTabSourceHelper
{
    private readonly IServerListGrouping _serverListGrouping;
    private readonly ILocationNameTranslator _locationNameTranslator;
    private readonly IServerDisplayNameFormatter _serverDisplayNameFormatter;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;

    public CalroRioObfuscatedTabSourceHelper(
        IServerListGrouping serverListGrouping,
        ILocationNameTranslator locationNameTranslator,
        IServerDisplayNameFormatter serverDisplayNameFormatter,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig)
    {
        _serverListGrouping = serverListGrouping;
        _locationNameTranslator = locationNameTranslator;
        _serverDisplayNameFormatter = serverDisplayNameFormatter;
        _featureConfig = featureConfig;
    }

    /// <summary>
    /// Read from CurrentValue on every call, so a changed option applies to the next build without
    /// recreating the helper.
    /// </summary>
    private bool IsTranslationEnabled => _featureConfig.CurrentValue.IsLocationNameTranslationsEnabled;

    /// <summary>
    /// When translation is off the untranslated name is returned as is; when on, the translator
    /// also receives it as the fallback.
    /// </summary>
    private string CountryName(string countryCode, string fallback) =>
        IsTranslationEnabled ? _locationNameTranslator.Country(countryCode, fallback) : fallback;

    public SpecialityEntries BuildSpecialityEntries(
        ServerDescription[] allServers,
        CountryIdentity[] countryOrderings)
    {
        // A server qualifies if any of its protocols is CalroRio or CalroRioV2.
        var allObfuscatedServers = allServers
            .Where(s => s.MetaData.VpnProtocols.Any(p => p is VpnProtocol.CalroRio or VpnProtocol.CalroRioV2))
            .ToArray();

        // The steps must run in this order because each one consumes the previous result: servers,
        // then cities, then countries, then the city and server entries.
        var servers = GetGroupedServers(allObfuscatedServers);
        var cities = GetGroupedCities(servers);

        var countries = GetSpecialityCountries(GetGroupedAndOrderFilledCountries(cities, countryOrderings), ServerGroup.Obfuscated);

        // Built from the finished country array, which already includes the appended fastest
        // country; GetSpecialityCities skips that entry so its cities are not listed twice.
        var city = GetSpecialityCities(countries, ServerGroup.Obfuscated);

        var server = GetSpecialityServers(city, ServerGroup.Obfuscated);

        return new SpecialityEntries(countries, city, server);
    }

    private Server[] GetGroupedServers(ServerDescription[] allServers)
        => Array.ConvertAll(allServers, s => new Server
        {
            Description = s,
            Name = s.ServerConnectRelatedInfo.Name,
            DisplayName = _serverDisplayNameFormatter.Format(s),
            Number = s.ServerConnectRelatedInfo.Number,
            Types = [.. s.MetaData.Categories, ServerGroup.Obfuscated],
            IsVirtual = s.MetaData.IsVirtualServer,
            IsOverloaded = s.MetaData.IsOverloaded(),
            CityName = s.MetaData.CityName,
            CountryName = s.MetaData.CountryName,
            DisplayCountryName = CountryName(s.MetaData.CountryCode, s.MetaData.CountryName),
            CountryCode = s.MetaData.CountryCode,
            SubdivisionName = s.MetaData.SubdivisionName,
            SubdivisionCode = s.MetaData.SubdivisionCode,
        });

    private City[] GetGroupedCities(IEnumerable<Server> servers)
        => _serverListGrouping.GroupIntoCities(servers);

    private Country[] GetGroupedAndOrderFilledCountries(
        IEnumerable<City> cities,
        CountryIdentity[] countryOrderings)
    {
        // The key is the triple of name, code and id, so cities that share a code but differ in
        // name or id end up in separate countries.
        var countries = cities
            .GroupBy(c => (c.CountryName, c.CountryCode, c.CountryId))
            .Select(countryGroup => new Country
            {
                CountryId = countryGroup.Key.CountryId,
                Name = countryGroup.Key.CountryName,
                DisplayName = CountryName(countryGroup.Key.CountryCode, countryGroup.Key.CountryName),
                CountryCode = countryGroup.Key.CountryCode,
                Cities = new ObservableRangeCollection<City>(countryGroup),
            })
            .ToArray();

        // Countries missing from countryOrderings get int.MaxValue and sort after all listed ones;
        // for example, orderings {id 5 → order 2} give country 5 order 2 and country 7 order
        // int.MaxValue. If an id repeats, the first match wins.
        countries.ForEach(country =>
        {
            country.Order = countryOrderings.FirstOrDefault(x => x.Id == country.CountryId)?.Order ??
                            int.MaxValue;
        });

        return countries;
    }

    private class DisposableArray<T>(T[] values) : IDisposable where T : System.IDisposable
    {
        public T[] Values { get; } = values;

        public void Dispose()
        {
            var exceptions = new List<Exception>();

            foreach (var value in Values)
            {
                try
                {
                    value.Dispose();
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }

            if (exceptions.Count > 0)
            {
                throw new AggregateException(exceptions);
            }
        }

        public static implicit operator DisposableArray<T>(T[] values) => new(values);
    }

    /// <summary>
    /// Empty input returns an empty array, so no fastest country is added either.
    /// </summary>
    private static SpecialityCountry[] GetSpecialityCountries(Country[] countries, ServerGroup group)
    {
        if (countries.Length == 0)
        {
            return [];
        }

        // The clone is taken from the first country in grouping order, not from the country with
        // the lowest Order value.
        var fastestCountry = countries[0].Clone();
        fastestCountry.Order = -1; // to force a first index

        var result = countries
            .Select(country =>
                {
                    var specialtyCountry = new SpecialityCountry(country, group);

                    // Indexing Cities[0] is valid because every country comes from a GroupBy
                    // group, and such a group is never empty.
                    AddSpecialtyFastest(specialtyCountry, group, country.Cities[0]);

                    return specialtyCountry;
                }
            )
            .Append(new SpecialityFastestCountry
            {
                Group = group,
                Country = fastestCountry
            })
            .ToArray();
        return result;
    }

    private static void AddSpecialtyFastest(SpecialityCountry specialtyCountry, ServerGroup group, City city)
    {
        // A fastest-city entry is added only when the speciality country already lists more than
        // one city. Inserting it at index 0 puts it first, and it holds a copy of the given city
        // together with its servers.
        if (specialtyCountry.SpecialityCities.Count > 1)
        {
            specialtyCountry.SpecialityCities.Insert(
                0,
                new SpecialityFastestCity(specialtyCountry)
                {
                    Group = group,
                    City = city.CloneWithServers(),
                }
            );
        }
    }

    /// <summary>
    /// Cities are read from the underlying Country rather than from SpecialityCities, so the
    /// inserted fastest-city entries do not show up in this list.
    /// </summary>
    private static SpecialityCity[] GetSpecialityCities(SpecialityCountry[] countries, ServerGroup group)
        => countries
            .Where(q => q is not SpecialityFastestCountry)
            .SelectMany(country => country.Country.Cities)
            .Select(q => new SpecialityCity
            {
                City = q,
                Group = group
            })
            .ToArray();

    /// <summary>
    /// The parameter holds city entries; each city's Servers are flattened into one list, keeping
    /// the city order.
    /// </summary>
    private static SpecialityServer[] GetSpecialityServers(SpecialityCity[] servers, ServerGroup group)
        => servers
            .SelectMany(q => q.City.Servers)
            .Select(q => new SpecialityServer
            {
                Server = q,
                Group = group
            })
            .ToArray();
}
