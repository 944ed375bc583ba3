/*
 * A city inside a category whose query filters by the given server group, country id and city id,
 * with no protocol filter. It exposes the city and country details plus the translated group name,
 * and has no child groups.
 */
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Application.Core.Extensions;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Servers;

public class CategoryCity : BestServerGroup, ICityServerGroup, IServerGroup
{
    public CategoryCity(IServerPicker serverPicker, int id, string name, string countryCode, int countryId, string countryName, ServerGroup group) : base(serverPicker, group, countryId, id, null)
    {
        Name = name;
        CountryCode = countryCode;
        CountryName = countryName;
        Id = id;
        CountryId = countryId;
        GroupName = group.GetTranslation();
        ServerGroup = group;
    }

    public string CountryCode { get; }

    public int CountryId { get; }

    public string CountryName { get; }

    public int Id { get; }

    public string GroupName { get; }

    public ServerGroup ServerGroup { get; }

    /// <summary>
    /// Leaf node: always yields an empty array.
    /// </summary>
    public  override async Task<IServerGroup[]> Groups()
    {
        return await Task.FromResult(new IServerGroup[]{});
    }
}
