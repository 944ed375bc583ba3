/*
 * Merges the top-level groups of countries, categories and cities into one flat array.
 */
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Servers;

public class CompositeServerGroups : IServerGroups
{
    public CompositeServerGroups(Countries countries, Categories categories, Cities cities)
    {
        _countries = countries;
        _categories = categories;
        _cities = cities;
    }

    public async Task<IServerGroup[]> Groups()
    {
        // The three sources start together and are awaited with Task.WhenAll, which returns their
        // arrays in the order countries, categories, cities whichever finishes first. A fault in
        // any source faults the whole call.
        return (await Task.WhenAll(_countries.Groups(), _categories.Groups(), _cities.Groups())).Concat().ToArray();
    }

    private readonly Countries _countries;

    private readonly Categories _categories;

    private readonly Cities _cities;
}
