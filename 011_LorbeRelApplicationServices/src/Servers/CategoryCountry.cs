/*
 * A leaf country node inside a category. It copies the name, city name, city count and virtual
 * flag from the wrapped country. Its query uses the category's server group with the country id,
 * so it selects that country's servers within the category rather than within the country's own
 * group. Groups always returns an empty array.
 */
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using System.Diagnostics.CodeAnalysis;

namespace LorbeRel.Application.Services.Servers;

public class CategoryCountry : BestServerGroup, ICategoryCountryGroup
{
    [SetsRequiredMembers]
    public CategoryCountry(ServerGroup serverGroup, ICountryServerGroup country)
        : base(country.IsVirtualServer, serverGroup, country.CountryId)
    {
        GroupName = serverGroup.Translate();
        Name = country.Name;
        Country = country;
        ServerGroup = serverGroup;
        CityName = country.CityName;
        CityCount = country.CityCount;
    }

    public ICountryServerGroup Country { get; }

    public string CountryCode => Country.CountryCode;

    public int CountryId => Country.CountryId;

    public string GroupName { get; }

    public ServerGroup ServerGroup { get; }

    public string CityName { get; }

    public int CityCount { get; }

    public override async Task<IServerGroup[]> Groups()
    {
        return await Task.FromResult(Array.Empty<IServerGroup>());
    }
}
