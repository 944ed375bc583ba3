/*
 * A leaf city node inside a category. The country and city ids go to the base, so its query is
 * narrowed to that city within the given server group. It also carries the group's translated
 * name. Groups always returns an empty array, because these nodes have no children.
 */
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using System.Diagnostics.CodeAnalysis;

namespace LorbeRel.Application.Services.Servers;

public class CategoryCity : BestServerGroup, ICityServerGroup
{
    [SetsRequiredMembers]
    public CategoryCity(int id, string name, string countryCode, int countryId, string countryName, ServerGroup group, bool isVirtualServer)
        : base(isVirtualServer, group, countryId, id)
    {
        Name = name;
        CountryCode = countryCode;
        CountryName = countryName;
        Id = id;
        CountryId = countryId;
        GroupName = group.Translate();
        ServerGroup = group;
    }

    public string CountryCode { get; }

    public int CountryId { get; }

    public string CountryName { get; }

    public int Id { get; }

    public string GroupName { get; }

    public ServerGroup ServerGroup { get; }

    public override async Task<IServerGroup[]> Groups()
    {
        return await Task.FromResult(Array.Empty<IServerGroup>());
    }
}
