/*
 * Wraps a country group inside a category. Name, code and id come from the wrapped country, and
 * the query filters by the category's server group and that country id, with no city or protocol
 * filter. It is a leaf with no child groups.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Application.Core.Extensions;

namespace LorbeRel.Application.Core.Services.Servers;

public class CategoryCountry : BestServerGroup, ICategoryCountryGroup, ICountryServerGroup, IServerGroup
{
    public CategoryCountry(ServerGroup serverGroup, ICountryServerGroup country, IServerPicker serverPicker) : base(serverPicker, serverGroup, country.CountryId, null, null)
    {
        GroupName = serverGroup.GetTranslation();
        Name = country.Name;
        Country = country;
        ServerGroup = serverGroup;
    }

    public ICountryServerGroup Country { get; }

    /// <summary>
    /// Read through to the wrapped country on each access rather than stored at construction.
    /// </summary>
    public string CountryCode => Country.CountryCode;

    public int CountryId => Country.CountryId;

    public string GroupName { get; }

    public ServerGroup ServerGroup { get; }

    public  override async Task<IServerGroup[]> Groups()
    {
        return await Task.FromResult(new IServerGroup[]{});
    }
}
