/*
 * Collects the query parameters for a servers API request. ServerQueryBuilder stores optional
 * filters through chained setters that return the same instance. Build turns each non-null filter
 * into bracket-style named parameters in a fixed order. BuildRecommendationsQuery maps a
 * RecommendedServerDto onto those setters and then calls Build. Values set earlier on the same
 * instance therefore also reach its output unless it overwrites them.
 */
using System.Collections.Generic;
using System.Globalization;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.IP;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;

namespace LorbeRel.Infrastructure.Servers.Api;

/// <summary>
/// Build returns this holder, and it receives one entry per parameter emitted.
/// </summary>
public class ServersQuery
{
    public List<QueryParameter> Parameters { get; } = new ();
}

public class ServerQueryBuilder
{
    /// <summary>
    /// A null field means the parameter is left out, and passing null to a setter clears a value
    /// set earlier.
    /// </summary>
    private int? _limit;

    private Coordinates? _coordinates;
    private VpnProtocol? _vpnProtocol;
    private ServerGroup? _serverGroup;
    private int? _countryId;
    private int? _cityId;
    private int? _serverId;

    public ServerQueryBuilder WithLimit(int? limit)
    {
        _limit = limit;
        return this;
    }

    public ServerQueryBuilder WithCoordinates(Coordinates? coordinates)
    {
        _coordinates = coordinates;
        return this;
    }

    public ServerQueryBuilder WithVpnProtocol(VpnProtocol? vpnProtocol)
    {
        _vpnProtocol = vpnProtocol;
        return this;
    }

    public ServerQueryBuilder WithServerGroup(ServerGroup? serverGroup)
    {
        _serverGroup = serverGroup;
        return this;
    }

    public ServerQueryBuilder InCountry(int? countryId)
    {
        _countryId = countryId;
        return this;
    }

    public ServerQueryBuilder InCity(int? cityId)
    {
        _cityId = cityId;
        return this;
    }

    public ServerQueryBuilder InServerId(int? serverId)
    {
        _serverId = serverId;
        return this;
    }

    /// <summary>
    /// The builder is not reset here, so calling Build twice gives equal lists. For example, limit
    /// 5 and country 12 produce limit=5 followed by filters[country_id]=12.
    /// </summary>
    public ServersQuery Build()
    {
        var query = new ServersQuery();

        if (_limit != null)
        {
            query.Parameters.Add(new QueryParameter("limit", _limit.ToString()!));
        }

        if (_coordinates != null)
        {
            // Invariant culture keeps a dot as the decimal separator, so the value is sent as
            // 54.68 rather than 54,68 under comma locales.
            query.Parameters.Add(new QueryParameter("coordinates[longitude]", _coordinates.Value.Longitude.ToString(CultureInfo.InvariantCulture)));
            query.Parameters.Add(new QueryParameter("coordinates[latitude]", _coordinates.Value.Latitude.ToString(CultureInfo.InvariantCulture)));
        }

        if (_vpnProtocol != null)
        {
            // The enum is sent as its underlying integer value.
            query.Parameters.Add(new QueryParameter("filters[servers_technologies][id]", ((int)_vpnProtocol.Value).ToString()));
        }

        if (_serverGroup != null)
        {
            query.Parameters.Add(new QueryParameter("filters[servers_groups][id]", ((int)_serverGroup.Value).ToString()));
            // Any group filter is paired with an online-status filter on the technologies pivot.
            query.Parameters.Add(new QueryParameter("filters[servers_technologies][pivot][status]", "online"));
        }

        if (_countryId != null)
        {
            query.Parameters.Add(new QueryParameter("filters[country_id]", _countryId.ToString()!));
        }

        if (_cityId != null)
        {
            query.Parameters.Add(new QueryParameter("filters[country_city_id]", _cityId.ToString()!));
        }

        if (_serverId != null)
        {
            query.Parameters.Add(new QueryParameter("filters[servers.id]", _serverId.ToString()!, true));
        }

        return query;
    }

    public ServersQuery BuildRecommendationsQuery(RecommendedServerDto recommendedServer, bool isAutoProtocolSelected)
    {
        var defaultLocation = Location.Default;

        // Both latitude and longitude must differ from the default location. A point that shares
        // either coordinate with the default is also left out.
        if (recommendedServer.Coordinates != null &&
            recommendedServer.Coordinates.Value.Latitude != defaultLocation.Coordinates.Latitude &&
            recommendedServer.Coordinates.Value.Longitude != defaultLocation.Coordinates.Longitude)
        {
            WithCoordinates(recommendedServer.Coordinates);
        }

        // With auto protocol selected, no protocol filter is sent. A null Protocol also adds none.
        if (!isAutoProtocolSelected)
        {
            WithVpnProtocol(recommendedServer.Protocol);
        }

        // This applies a non-Any group only when a country or city is given, which covers Onion.
        // The next check applies every group except Any and Onion on its own. The net effect is
        // that Onion is sent only together with a location.
        if (recommendedServer.ServerGroup != ServerGroup.Any &&
            (recommendedServer.CountryId != null || recommendedServer.CityId != null))
        {
            WithServerGroup(recommendedServer.ServerGroup);
        }

        if (recommendedServer.ServerGroup != ServerGroup.Any
            && recommendedServer.ServerGroup != ServerGroup.Onion)
        {
            WithServerGroup(recommendedServer.ServerGroup);
        }

        // These are called even with null values, which clears any country or city set earlier on
        // this instance.
        InCountry(recommendedServer.CountryId);
        InCity(recommendedServer.CityId);

        return Build();
    }
}
