/*
 * Builds the flat array of connection targets for the server list from the server store. Server
 * descriptions are mapped to Server items, grouped into cities by the injected grouping service,
 * and then grouped into countries, which get popularity orders. The user's bought dedicated-IP
 * servers go through the same three steps separately and are then matched back into
 * DedicatedIpServer entries. P2P and DoubleVpn speciality entries come from the main country
 * hierarchy, and a further set comes from the tab-source helper. Location names are translated
 * only while the feature flag is on, and the flag is read fresh on every lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LorbeRel.Application.Services.Servers;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.DedicatedIp;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.Speciality;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Shared;
using LorbeRel.Application.UIServices.Localization;
using Melranex.UI.Controls.Collections;
using City = LorbeRel.Application.ViewModels.Servers.ServerList.Models.City;
using Country = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Country;
using Server = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.ListProviderUpdater
{
    public class ServerListProviderUpdater : IServerListProviderUpdater
    {
        private readonly IServerStore _serverStore;
        private readonly ICountryIdentitiesProvider _countryIdentitiesProvider;
        private readonly IServerListGrouping _serverListGrouping;
        private readonly ILocationNameTranslator _locationNameTranslator;
        private readonly IServerDisplayNameFormatter _serverDisplayNameFormatter;
        /// <summary>
        /// Supplies the culture whose case-insensitive comparison orders city names.
        /// </summary>
        private readonly LocationNamesResource _locationNamesResource;
        /// <summary>
        /// Read through CurrentValue on each name lookup, so a change to the translation flag
        /// applies to the next build without recreating this object.
        /// </summary>
        private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
        private readonly ICalroRioObfuscatedTabSourceHelper _obfuscatedTabSource;

        /// <summary>
        /// Only stores the dependencies; all work happens in BuildConnectionTargets.
        /// </summary>
        public ServerListProviderUpdater(
            IServerStore serverStore,
            ICountryIdentitiesProvider countryIdentitiesProvider,
            IServerListGrouping serverListGrouping,
            ILocationNameTranslator locationNameTranslator,
            IServerDisplayNameFormatter serverDisplayNameFormatter,
            LocationNamesResource locationNamesResource,
            IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
            ICalroRioObfuscatedTabSourceHelper obfuscatedTabSource
            )
        {
            _serverStore = serverStore;
            _countryIdentitiesProvider = countryIdentitiesProvider;
            _serverListGrouping = serverListGrouping;
            _locationNameTranslator = locationNameTranslator;
            _serverDisplayNameFormatter = serverDisplayNameFormatter;
            _locationNamesResource = locationNamesResource;
            _featureConfig = featureConfig;
            _obfuscatedTabSource = obfuscatedTabSource;
        }

        /// <summary>
        /// Calls the store twice and the popularity provider once; a failure in any of them faults
        /// the returned task. Each branch of the result is grouped from its own new objects, so
        /// dedicated-IP entries never share City or Country instances with the main list.
        /// </summary>
        public async Task<IConnectionTarget[]> BuildConnectionTargets()
        {
            ServerDescription[] allServers = await _serverStore.GetAll()
                .ConfigureAwait(false);

            Server[] servers = GetGroupedServers(allServers);
            City[] cities = GetGroupedCities(servers);
            Country[] countries = GetGroupedCountries(cities);

            CountryIdentity[] countryOrderings = await _countryIdentitiesProvider.GetCountriesOrderedByPopularity()
                .ConfigureAwait(false);

            // Countries missing from the popularity ranking get int.MaxValue, so they sort after
            // every ranked country: with ranks only for ids 5 and 9, a country with id 7 gets
            // int.MaxValue. The ranking is scanned from the start for each country.
            countries.ForEach(country => country.Order = countryOrderings
                .FirstOrDefault(x => x.Id == country.CountryId)
                ?.Order ?? int.MaxValue);

            // Dedicated-IP servers are grouped on their own, so the cities and countries built
            // here hold only the bought servers.
            ServerDescription[] userBoughtDedicatedIpServers = await _serverStore.GetUserBoughtDedicatedIpServers()
                .ConfigureAwait(false);

            Server[] dedicatedIpServerTargets = GetGroupedServers(userBoughtDedicatedIpServers);
            City[] dedicatedIpCities = GetGroupedCities(dedicatedIpServerTargets);
            Country[] dedicatedIpCountries = GetGroupedCountries(dedicatedIpCities);

            // Produces one entry per bought server; entries whose server, city or country cannot
            // be matched come back null and are dropped.
            DedicatedIpServer[] dedicatedIpTargets = userBoughtDedicatedIpServers.Select(x =>
                    MapToDedicatedIpServer(x, userBoughtDedicatedIpServers, dedicatedIpServerTargets,
                        dedicatedIpCities, dedicatedIpCountries))
                .Where(x => x is not null)
                .ToArray();

            // Speciality lists start from the main countries, which already carry their popularity
            // orders.
            SpecialityCountry[] specialityServerCountries =
                GetSpecialityCountries(countries, ServerGroup.P2P);
            SpecialityCity[] specialityServerCities =
                GetSpecialityCities(specialityServerCountries, ServerGroup.P2P);
            SpecialityServer[] specialityServerServers =
                GetSpecialityServers(specialityServerCities, ServerGroup.P2P);

            // This set is built straight from the raw descriptions and the popularity ranking, not
            // from the grouped countries above.
            var (nwCountries, nwCities, nwServers) =
                _obfuscatedTabSource.BuildSpecialityEntries(allServers, countryOrderings);

            SpecialityCountry[] specialityDoubleVpnCountries =
                GetSpecialityCountries(countries, ServerGroup.DoubleVpn);
            SpecialityCity[] specialityDoubleVpnCities =
                GetSpecialityCities(specialityDoubleVpnCountries, ServerGroup.DoubleVpn);
            SpecialityServer[] specialityDoubleVpnServers =
                GetSpecialityServers(specialityDoubleVpnCities, ServerGroup.DoubleVpn);

            // Groups are concatenated in a fixed order: plain servers, cities, countries,
            // dedicated IPs, then P2P, DoubleVpn and the helper's entries, with each speciality
            // set given as countries, cities, servers.
            var connectionTargets = new List<IConnectionTarget>();

            connectionTargets.AddRange(servers);
            connectionTargets.AddRange(cities);
            connectionTargets.AddRange(countries);
            connectionTargets.AddRange(dedicatedIpTargets);
            connectionTargets.AddRange(specialityServerCountries);
            connectionTargets.AddRange(specialityServerCities);
            connectionTargets.AddRange(specialityServerServers);
            connectionTargets.AddRange(specialityDoubleVpnCountries);
            connectionTargets.AddRange(specialityDoubleVpnCities);
            connectionTargets.AddRange(specialityDoubleVpnServers);
            connectionTargets.AddRange(nwCountries);
            connectionTargets.AddRange(nwCities);
            connectionTargets.AddRange(nwServers);

            return connectionTargets.ToArray();
        }

        /// <summary>
        /// A new comparer is created from the resource's current culture on every access, so
        /// sorting follows a culture change made between builds; case is ignored, so "bern" and
        /// "Bern" compare equal.
        /// </summary>
        private StringComparer DisplayNameComparer => StringComparer.Create(_locationNamesResource.CurrentCulture, ignoreCase: true);

        /// <summary>
        /// Returns the raw fallback name when translation is off; otherwise the translator receives
        /// both the code and the fallback.
        /// </summary>
        private string CountryName(string countryCode, string fallback)
        {
            if (!_featureConfig.CurrentValue.IsLocationNameTranslationsEnabled)
            {
                return fallback;
            }

            return _locationNameTranslator.Country(countryCode, fallback);
        }

        /// <summary>
        /// Flattens the servers of every speciality city and keeps those whose Types include the
        /// group, wrapping each with that group.
        /// </summary>
        private static SpecialityServer[] GetSpecialityServers(
            SpecialityCity[] servers,
            ServerGroup group)
        {
            return servers
                .SelectMany(q => q.City.Servers)
                .Where(x => x.Types.Contains(group))
                .Select(q => new SpecialityServer
                {
                    Server = q,
                    Group = group
                })
                .ToArray();
        }

        /// <summary>
        /// Skips the SpecialityFastestCountry entry, so only real countries contribute cities; from
        /// those, each city whose Types include the group is wrapped.
        /// </summary>
        private static SpecialityCity[] GetSpecialityCities(
            SpecialityCountry[] countries,
            ServerGroup group)
        {
            return countries
                .Where(q => q is not SpecialityFastestCountry)
                .SelectMany(country => country.Country.Cities)
                .Where(q => q.Types.Contains(group))
                .Select(q => new SpecialityCity
                {
                    City = q,
                    Group = group,
                })
                .ToArray();
        }

        private static SpecialityCountry[] GetSpecialityCountries(
            Country[] countries,
            ServerGroup group)
        {
            // An empty server store yields no entries; the clone gets Order -1
            // so the "fastest" entry sorts ahead of real countries without changing the original
            // country's order.
            if (countries.Length == 0)
            {
                return Array.Empty<SpecialityCountry>();
            }

            // The fastest entry is cloned from countries[0], the first country in grouping order,
            // whether or not that country has the group; it is appended even when no country
            // matches.
            Country fastestClone = countries[0].Clone();
            fastestClone.Order = -1;

            return countries
                .Where(x => x.Types.Contains(group))
                .Select(
                    country =>
                    {
                        var specialtyCountry = new SpecialityCountry(country, group);
                        // Cities[0] always exists because each country comes from a non-empty
                        // group; for a country with several cities it is the FastestCity inserted
                        // by GetGroupedCountries.
                        AddSpecialtyFastest(specialtyCountry, group, country.Cities[0]);
                        return specialtyCountry;
                    })
                .Append(
                    new SpecialityFastestCountry
                    {
                        Group = group,
                        Country = fastestClone
                    })
                .ToArray();
        }

        /// <summary>
        /// Inserts a fastest-city entry at index 0 only when the speciality country already lists
        /// more than one city; the entry wraps city.CloneWithServers() rather than the city itself.
        /// </summary>
        private static void AddSpecialtyFastest(
            SpecialityCountry specialtyCountry,
            ServerGroup group,
            City city)
        {
            if (specialtyCountry.SpecialityCities.Count > 1)
            {
                specialtyCountry.SpecialityCities
                                .Insert(0, new SpecialityFastestCity(specialtyCountry)
                                {
                                    Group = group,
                                    City = city.CloneWithServers(),
                                });
            }
        }

        private City[] GetGroupedCities(IEnumerable<Server> servers)
        {
            return _serverListGrouping.GroupIntoCities(servers);
        }

        private Country[] GetGroupedCountries(IEnumerable<City> cities)
        {
            // Cities are keyed on country name, code and id together, so cities sharing an id but
            // carrying different country names land in separate countries.
            return cities.GroupBy(s => (s.CountryName, s.CountryCode, s.CountryId))
                .Select(
                    g =>
                    {
                        // Order is left at its default here; BuildConnectionTargets sets it
                        // afterwards.
                        var country = new Country
                        {
                            CountryId = g.Key.CountryId,
                            Name = g.Key.CountryName,
                            DisplayName = CountryName(g.Key.CountryCode, g.Key.CountryName),
                            CountryCode = g.Key.CountryCode,
                            Cities = new(g.OrderBy(c => c.DisplayName, DisplayNameComparer)),
                        };
                        // Cities are sorted by display name first, so the FastestCity inserted at
                        // index 0 stays ahead of them: cities Zürich and Bern become [Fastest,
                        // Bern, Zürich], while a single city gets no fastest entry.
                        if (country.Cities.Count > 1)
                        {
                            country.Cities.Insert(0, new FastestCity(country));
                        }

                        return country;
                    })
                .ToArray();
        }

        private Server[] GetGroupedServers(IEnumerable<ServerDescription> allServers)
        {
            // Creates one Server per description, in input order; DisplayCountryName holds the
            // translated name, or the raw name when translation is off, while CountryName stays
            // raw.
            return allServers.Select(
                                 sd => new Server
                                 {
                                     Description = sd,
                                     Name = sd.ServerConnectRelatedInfo.Name,
                                     DisplayName = _serverDisplayNameFormatter.Format(sd),
                                     Number = sd.ServerConnectRelatedInfo.Number,
                                     IsVirtual = sd.MetaData.IsVirtualServer,
                                     IsOverloaded = sd.MetaData.IsOverloaded(),
                                     Types = sd.MetaData.Categories,
                                     CountryName = sd.MetaData.CountryName,
                                     DisplayCountryName = CountryName(sd.MetaData.CountryCode, sd.MetaData.CountryName),
                                     CityName = sd.MetaData.CityName,
                                     CountryCode = sd.MetaData.CountryCode,
                                     SubdivisionName = sd.MetaData.SubdivisionName,
                                     SubdivisionCode = sd.MetaData.SubdivisionCode
                                 })
                             .ToArray();
        }

        /// <summary>
        /// Matches the bought description to its grouped server by connection id, and to a city and
        /// a country by the metadata ids, taking the first match of each.
        /// </summary>
        private static DedicatedIpServer? MapToDedicatedIpServer(
            ServerDescription dipServerDescription,
            ServerDescription[] allBoughtServers,
            Server[] servers,
            City[] cities,
            Country[] countries)
        {
            Server? serverTarget =
                servers.FirstOrDefault(
                    server => dipServerDescription.ServerConnectRelatedInfo.Id == server.Description?.ServerConnectRelatedInfo.Id);
            City? cityTarget = cities.FirstOrDefault(city => dipServerDescription.MetaData?.CityId == city.CityId);
            Country? countryTarget = countries.FirstOrDefault(country => dipServerDescription.MetaData?.CountryId == country.CountryId);

            // The count includes this server itself, so a result above one means another bought
            // server shares the city.
            bool anotherDipServerWithSameCity = allBoughtServers.Count(s => s.MetaData.CityId == dipServerDescription.MetaData.CityId) > 1;

            // Any failed match yields null, which the caller filters out. A shared city gets the
            // server number as a prefix: bought servers 12 and 34 in Bern show "#12 Bern" and "#34
            // Bern", while a lone one shows just "Bern".
            return serverTarget is null || cityTarget is null || countryTarget is null
                ? null
                : new DedicatedIpServer
                {
                    Country = countryTarget,
                    City = cityTarget,
                    Server = serverTarget,
                    SubHeading = anotherDipServerWithSameCity ?
                        $"#{serverTarget.Number} {cityTarget.DisplayName}" : cityTarget.DisplayName
                };
        }
    }
}
