/*
 * A plain city server group with no child groups, whose query filters by the given server group,
 * country id and city id. It exposes the city's name and id and its country details, and unlike
 * CategoryCity it carries no group name.
 */
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Servers;

public class City : BestServerGroup, ICityServerGroup, IServerGroup
{
    public City(IServerPicker serverPicker, int id, string name, string countryCode, int countryId, string countryName, ServerGroup group) : base(serverPicker, group, countryId, id, null)
    {
        Name = name;
        CountryCode = countryCode;
        CountryName = countryName;
        Id = id;
        CountryId = countryId;
    }

    public string CountryCode { get; }

    public int CountryId { get; }

    public string CountryName { get; }

    public int Id { get; }

    public  override async Task<IServerGroup[]> Groups()
    {
        return await Task.FromResult(new IServerGroup[]{});
    }
}
