/*
 * Base for server groups that describe themselves as a server query. The constructor stores a
 * server group, optional country and city ids and an optional protocol, and Query turns them into
 * a VpnServerQuery. Subclasses set Name and supply their child groups through Groups.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Interfaces.Servers;

namespace LorbeRel.Application.Core.Services.Servers;

public abstract class BestServerGroup : IServerGroup
{
    public virtual string Name { get; set; }

    protected BestServerGroup(IServerPicker serverPicker, ServerGroup serverGroup, int? countryId = null, int? cityId = null, VpnProtocol? protocol = null)
    {
        _protocol = protocol;
        _serverPicker = serverPicker;
        _serverGroup = serverGroup;
        _countryId = countryId;
        _cityId = cityId;
    }

    /// <summary>
    /// The query always filters by server group and protocol, and the protocol may be null. Country
    /// and city filters are added only when their ids were given, so a Category narrows by group
    /// alone while a City adds both ids.
    /// </summary>
    public VpnServerQuery Query()
    {
        VpnServerQueryBuilder builder = new VpnServerQueryBuilder().OfServerGroup(_serverGroup).OfVpnProtocol(_protocol);
        if (_countryId != null)
        {
            builder.InCountry(_countryId.Value);
        }
        if (_cityId != null)
        {
            builder.InCity(_cityId.Value);
        }
        return builder.Build();
    }

    public abstract Task<IServerGroup[]> Groups();

    private readonly IServerPicker _serverPicker;

    private readonly VpnProtocol? _protocol;

    private readonly ServerGroup _serverGroup;

    private readonly int? _countryId;

    private readonly int? _cityId;
}
