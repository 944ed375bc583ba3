/*
 * A leaf city node for the standard listing. The base query is narrowed to its country and city id
 * within the server group it was given. Groups always returns an empty array, and nullable checks
 * are off for this file.
 */
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using System.Diagnostics.CodeAnalysis;

#nullable disable

namespace LorbeRel.Application.Services.Servers;

public class City : BestServerGroup, ICityServerGroup
{
    [SetsRequiredMembers]
    public City(int id, string name, string countryCode, int countryId, string countryName, ServerGroup group, bool isVirtualServer)
        : base(isVirtualServer, group, countryId, id)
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

    public override async Task<IServerGroup[]> Groups()
    {
        return await Task.FromResult(Array.Empty<IServerGroup>());
    }
}
