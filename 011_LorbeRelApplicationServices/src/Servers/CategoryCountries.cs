/*
 * Lists the countries of one category group, each wrapped as a CategoryCountry. It takes a fresh
 * snapshot and builds GroupedByCountries from that group's countries in the snapshot. It then
 * converts each resulting country group.
 */
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Shared;

namespace LorbeRel.Application.Services.Servers;

public class CategoryCountries : ICategoryCountryGroups
{
    private readonly IServerTypeGroups _groups;
    private readonly ServerGroup _group;

    public CategoryCountries(
        IServerTypeGroups groups,
        ServerGroup group)
    {
        _groups = groups;
        _group = group;
    }

    public async Task<IServerGroup[]> Groups()
    {
        var snapshot = await _groups.GetCurrentSnapshot().ConfigureAwait(false);

        var groupedByCountries = new GroupedByCountries(_groups, _group, snapshot, _groups.GroupCountries(snapshot, _group));

        var countries = await groupedByCountries.Groups().ConfigureAwait(false);

        // The cast throws InvalidCastException if any returned group is not an
        // ICountryServerGroup.
        return countries.SelectToArray(countryGroup =>
            new CategoryCountry(
                _group,
                (ICountryServerGroup)countryGroup));
    }
}
