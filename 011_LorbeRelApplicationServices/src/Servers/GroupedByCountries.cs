/*
 * Presents a fixed set of country models as server groups for a single ServerGroup. Each Groups
 * call builds new Country objects, one per model in input order. Each Country gets a Cities
 * collection that the server-type grouping derives from the shared snapshot for that country.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Services.Servers;

public class GroupedByCountries : IServerGroups
{
    private readonly IServerTypeGroups _serverTypeGroups;
    private readonly ServerGroup _group;
    private readonly ICachedSnapshot _snapshot;
    private readonly CountryModel[] _countries;

    public GroupedByCountries(IServerTypeGroups serverTypeGroups,
        ServerGroup group,
        ICachedSnapshot snapshot,
        CountryModel[] countries)
    {
        _countries = countries;
        _serverTypeGroups = serverTypeGroups;
        _group = group;
        _snapshot = snapshot;
    }

    public Task<IServerGroup[]> Groups()
    {
        // Capacity matches the model count, because exactly one group is added per model.
        var countries = new List<IServerGroup>(_countries.Length);
        foreach (var country in _countries)
        {
            var cities = new Cities(
                _serverTypeGroups.GroupCountryCities(_snapshot, _group, country),
                _group);

            countries.Add(new Country(
                country.CountryName,
                country.CountryCode,
                country.CountryId,
                cities,
                country.IsVirtualServer,
                country.CityName,
                country.CityCount,
                _group));
        }
        // The work is synchronous, so it returns a completed task. No models gives an empty array.
        return Task.FromResult(countries.ToArray());
    }
}
