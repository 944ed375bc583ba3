/*
 * Lists the countries of one server group as CategoryCountry wrappers. Groups fetches that group's
 * countries from IServerTypeGroups and lets GroupedByCountries turn them into country groups. It
 * then wraps each one so its query also filters by the category's server group.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Core.Services.Servers;

public class CategoryCountries : ICategoryCountryGroups, IServerGroups
{
    public CategoryCountries(IServerPicker serverPicker, IServerTypeGroups groups, ServerGroup group)
    {
        _serverPicker = serverPicker;
        _groups = groups;
        _group = group;
    }

    public async Task<IServerGroup[]> Groups()
    {
        var countries = new GroupedByCountries(_serverPicker, _groups, _group, await _groups.GroupCountries(_group));
        var categoryCountries = new List<CategoryCountry>();
        foreach (var country in await countries.Groups())
        {
            // Every group GroupedByCountries yields must implement ICountryServerGroup; any other
            // type makes this cast throw InvalidCastException.
            categoryCountries.Add(new CategoryCountry(_group, (ICountryServerGroup)country, _serverPicker));
        }

        return categoryCountries.ToArray();
    }

    private readonly IServerPicker _serverPicker;

    private readonly IServerTypeGroups _groups;

    private readonly ServerGroup _group;
}
