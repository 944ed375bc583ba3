/*
 * Builds one Category per distinct server group reported by IServerTypeGroups, and each Category
 * wraps a CategoryCountries that lists that group's countries. The same list is exposed through
 * both IServerGroups and ICategoriesServerGroups. GetCategories(ServerGroup) builds the list for a
 * single requested group.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Application.Core.Extensions;

namespace LorbeRel.Application.Core.Services.Servers;

public class Categories : ICategoriesServerGroups, IServerGroups
{
    public Categories(IServerPicker serverPicker, IServerTypeGroups groups)
    {
        _serverPicker = serverPicker;
        _groups = groups;
    }

    public async Task<IServerGroup[]> Groups()
    {
        return await GetCategories();
    }

    async Task<ICategoryServerGroup[]> ICategoriesServerGroups.Groups()
    {
        return await GetCategories();
    }

    private async Task<ICategoryServerGroup[]> GetCategories()
    {
        var groups = await _groups.ServerGroups();
        var categories = new List<ICategoryServerGroup>();
        // Legacy_double_VPN is excluded. Besides Distinct, a group is also skipped when an earlier
        // group has the same translated name, so two groups sharing a translation yield only the
        // first Category.
        foreach (ServerGroup category in groups.Where((ServerGroup x) => x != ServerGroup.Legacy_double_VPN).Distinct())
        {
            if (!categories.Exists((ICategoryServerGroup x) => x.Name == category.GetTranslation()))
            {
                categories.Add(new Category(category, new CategoryCountries(_serverPicker, _groups, category), _serverPicker));
            }
        }
        return categories.ToArray();
    }
    private readonly IServerPicker _serverPicker;

    private readonly IServerTypeGroups _groups;

    public async Task<ICategoryServerGroup[]> GetCategories(ServerGroup serverGroup)
    {
        var groups = await _groups.ServerGroups();
        var categories = new List<ICategoryServerGroup>();
        // Only the requested group passes the filter, so the result holds at most one Category, or
        // none when the source does not list that group.
        foreach (var category in groups.Where(x => x == serverGroup).Distinct())
        {
            if (categories.Exists(x => x.Name == serverGroup.GetTranslation()))
            {
                continue;
            }

            categories.Add(new Category(category, new CategoryCountries(_serverPicker, _groups, category), _serverPicker));
        }

        return categories.ToArray();
    }
}
