/*
 * A top-level category server group whose query filters by server group only. Its Name is the
 * translated group name, and its children are whatever the supplied countries source returns.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Application.Core.Extensions;

namespace LorbeRel.Application.Core.Services.Servers;

public class Category : BestServerGroup, ICategoryServerGroup, IServerGroup
{
    public Category(ServerGroup serverGroup, IServerGroups countries, IServerPicker serverPicker) : base(serverPicker, serverGroup, null, null, null)
    {
        Name = serverGroup.GetTranslation();
        ServerGroup = serverGroup;
        _countries = countries;
    }

    public ServerGroup ServerGroup { get; }

    /// <summary>
    /// Each call asks the countries source again; nothing is cached here.
    /// </summary>
    public override Task<IServerGroup[]> Groups()
    {
        return _countries.Groups();
    }

    private readonly IServerGroups _countries;
}
