/*
 * Merges the country, category and city lists into one flat array.
 */
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Shared;

namespace LorbeRel.Application.Services.Servers;

public class CompositeServerGroups : IServerGroups
{
    private readonly Countries _countries;
    private readonly Categories _categories;
    private readonly Cities _cities;

    public CompositeServerGroups(Countries countries, Categories categories, Cities cities)
    {
        _countries = countries;
        _categories = categories;
        _cities = cities;
    }

    public async Task<IServerGroup[]> Groups()
    {
        // The three lists are built concurrently. Task.WhenAll keeps argument order, so countries
        // come first, then categories, then cities, and a failure in any one faults the whole
        // call.
        var groups = await Task.WhenAll(
            _countries.Groups(),
            _categories.Groups(),
            _cities.Groups());

        return groups.Concat().ToArray();
    }
}
