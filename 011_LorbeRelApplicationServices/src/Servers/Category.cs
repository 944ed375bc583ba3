/*
 * A category node for one server group, named by its translation, whose children come from the
 * IServerGroups it is given. The base gets no country, city or protocol, so its query covers the
 * whole group.
 */
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using System.Diagnostics.CodeAnalysis;

namespace LorbeRel.Application.Services.Servers;

public class Category : BestServerGroup, ICategoryServerGroup
{
    private readonly IServerGroups _countries;

    [SetsRequiredMembers]
    public Category(ServerGroup serverGroup, IServerGroups countries)
        : base(serverGroup)
    {
        Name = serverGroup.Translate();
        ServerGroup = serverGroup;

        _countries = countries;
    }

    public ServerGroup ServerGroup { get; }

    public override Task<IServerGroup[]> Groups()
    {
        return _countries.Groups();
    }
}
