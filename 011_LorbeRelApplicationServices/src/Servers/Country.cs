/*
 * A country node whose children are the city groups it was given, and Groups just delegates to
 * them. Its query filters by country id and server group. The group defaults to Standard when none
 * is passed.
 */
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using System.Diagnostics.CodeAnalysis;

namespace LorbeRel.Application.Services.Servers;

public class Country : BestServerGroup, ICountryServerGroup
{
    private readonly IServerGroups _cities;

    [SetsRequiredMembers]
    public Country(string name, string code, int countryId, IServerGroups cities, bool isVirtualServer, string cityName, int cityCount, ServerGroup group = ServerGroup.Standard)
        : base(isVirtualServer, group, countryId)
    {
        Name = name;
        CountryCode = code;
        CountryId = countryId;
        _cities = cities;
        ServerGroup = group;
        CityName = cityName;
        CityCount = cityCount;
    }

    public string CountryCode { get; }

    public int CountryId { get; }

    public ServerGroup ServerGroup { get; }

    public string CityName { get; }

    public int CityCount { get; }

    public override Task<IServerGroup[]> Groups()
    {
        return _cities.Groups();
    }
}
