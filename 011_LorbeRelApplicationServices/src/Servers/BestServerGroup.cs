/*
 * Base for the server-group tree nodes (countries, cities, categories), each of which can describe
 * its servers as a VpnServerQuery. Derived constructors pass a server group and optional country,
 * city and protocol filters, and Query turns them into a query. Each subclass supplies its own
 * Groups children.
 */
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using System.Diagnostics.CodeAnalysis;

namespace LorbeRel.Application.Services.Servers;

public abstract class BestServerGroup : IServerGroup
{
    private readonly VpnProtocol? _protocol;
    private readonly ServerGroup _serverGroup;
    private readonly int? _countryId;
    private readonly int? _cityId;

    [SetsRequiredMembers]
    protected BestServerGroup(bool isVirtualServer, ServerGroup serverGroup, int? countryId = null, int? cityId = null, VpnProtocol? protocol = null)
    {
        _protocol = protocol;
        _serverGroup = serverGroup;
        _countryId = countryId;
        _cityId = cityId;
        _countryId = countryId;
        IsVirtualServer = isVirtualServer;
    }

    [SetsRequiredMembers]
    protected BestServerGroup(ServerGroup serverGroup, int? countryId = null, int? cityId = null, VpnProtocol? protocol = null)
    {
        _protocol = protocol;
        _serverGroup = serverGroup;
        _countryId = countryId;
        _cityId = cityId;
        _countryId = countryId;
    }

    public VpnServerQuery Query()
    {
        var queryBuilder = new VpnServerQueryBuilder()
            .OfServerGroup(_serverGroup)
            .OfVpnProtocol(_protocol);

        // The country and city filters are added only when they are given. A category node with
        // neither one queries its whole server group.
        if (_countryId != null)
        {
            queryBuilder.InCountry(_countryId);
        }

        if (_cityId != null)
        {
            queryBuilder.InCity(_cityId);
        }

        return queryBuilder.Build();
    }

    public abstract Task<IServerGroup[]> Groups();

    public virtual required string Name { get; set; }

    public bool IsVirtualServer { get; set; }
}
