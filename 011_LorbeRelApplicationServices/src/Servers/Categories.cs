/*
 * Builds the category list from the current server-type snapshot. It creates one Category per
 * distinct server group except P2P. Each Category gets a CategoryCountries child that lists that
 * group's countries.
 */
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Services.Servers;

public class Categories : ICategoriesServerGroups
{
    private readonly IServerTypeGroups _groups;

    public Categories(
        IServerTypeGroups groups)
    {
        _groups = groups;
    }

    public async Task<IServerGroup[]> Groups()
    {
        var categories = await GetCategories();

        return categories;
    }

    /// <summary>
    /// Both Groups methods return the same array, typed for each interface.
    /// </summary>
    async Task<ICategoryServerGroup[]> ICategoriesServerGroups.Groups()
    {
        return await GetCategories();
    }

    private async Task<ICategoryServerGroup[]> GetCategories()
    {
        var snapshot = await _groups.GetCurrentSnapshot().ConfigureAwait(false);
        var serverGroups = _groups.ServerGroups(snapshot);

        var categories = new List<ICategoryServerGroup>();

        foreach (var category in serverGroups.Where(x => x != ServerGroup.P2P).Distinct())
        {
            // The check compares translated Name, not the group value. Groups whose translations
            // match are folded into the first one seen.
            if (categories.Exists(x => x.Name == category.Translate()))
            {
                continue;
            }

            categories.Add(new Category(
                category,
                new CategoryCountries(_groups, category)));
        }

        return categories.ToArray();
    }
}
