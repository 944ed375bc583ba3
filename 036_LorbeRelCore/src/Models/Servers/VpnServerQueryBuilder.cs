using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.Servers;

/// <summary>
/// Fluent builder of a <see cref="VpnServerQuery"/>. Each call sets one criterion on this builder
/// and returns it, so calls can be chained or made one by one.
/// </summary>
public class VpnServerQueryBuilder
{
    private VpnProtocol? _protocol;
    private ServerGroup _serverGroup;
    private int? _countryId;
    private int? _cityId;
    private int? _specificServerId;
    private bool _dedicatedIpExcluded;

    public VpnServerQueryBuilder OfServerGroup(ServerGroup serverGroup)
    {
        _serverGroup = serverGroup;
        return this;
    }

    public VpnServerQueryBuilder OfVpnProtocol(VpnProtocol? protocol)
    {
        _protocol = protocol;
        return this;
    }

    public VpnServerQueryBuilder InCountry(int? countryId)
    {
        _countryId = countryId;
        return this;
    }

    public VpnServerQueryBuilder InCity(int? cityId)
    {
        _cityId = cityId;
        return this;
    }

    public VpnServerQueryBuilder InSpecificServer(int? serverId)
    {
        _specificServerId = serverId;
        return this;
    }

    public VpnServerQueryBuilder ExcludeDedicatedIp()
    {
        _dedicatedIpExcluded = true;
        return this;
    }

    public VpnServerQuery Build()
        => new(_protocol, _serverGroup, _countryId, _cityId, _specificServerId, _dedicatedIpExcluded);
}
