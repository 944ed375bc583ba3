/*
 * Country server group exposing code, id, server group, virtual flag, a city name and a city
 * count.
 */
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Servers;

public interface ICountryServerGroup : IServerGroup
{
    string CountryCode { get; }
    int CountryId { get; }
    ServerGroup ServerGroup { get; }
    bool IsVirtualServer { get; }
    string CityName { get; }
    int CityCount { get; }
}
