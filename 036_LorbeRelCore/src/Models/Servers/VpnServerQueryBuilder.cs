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
    private string? _dedicatedServerUuid;

    public VpnServerQueryBuilder()
    {
    }

    /// <summary>
    /// Starts from the criteria of an existing query; a null query gives an empty builder.
    /// </summary>
    public VpnServerQueryBuilder(VpnServerQuery? query)
    {
        if (query is null)
        {
            return;
        }

        _protocol = query.Protocol;
        _serverGroup = query.ServerGroup;
        _countryId = query.CountryId;
        _cityId = query.CityId;
        _specificServerId = query.SpecificServerID;
        _dedicatedIpExcluded = query.DedicatedIpExcluded;
        _dedicatedServerUuid = query.DedicatedServerUuid;
    }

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

    /// <summary>
    /// The default connection: any standard server, with no country, city, specific server or
    /// dedicated server.
    /// </summary>
    public VpnServerQueryBuilder ForDefaultConnection()
    {
        _serverGroup = ServerGroup.Standard;
        _countryId = null;
        _cityId = null;
        _specificServerId = null;
        _dedicatedServerUuid = null;
        return this;
    }

    public VpnServerQuery Build()
        => new(_protocol, _serverGroup, _countryId, _cityId, _specificServerId, _dedicatedIpExcluded, _dedicatedServerUuid);
}
