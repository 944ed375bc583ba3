/*
 * Immutable set of inputs for asking for recommended servers. Location, protocol, country and city
 * are nullable so a request can leave them unset, but a server group is always required.
 */
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.Servers;

public class RecommendedServerDto
{
    public RecommendedServerDto(
        Coordinates? coordinates,
        VpnProtocol? protocol,
        ServerGroup serverGroup,
        int? countryId,
        int? cityId,
        int serverAmount = 20)
    {
        Coordinates = coordinates;
        Protocol = protocol;
        ServerGroup = serverGroup;
        CountryId = countryId;
        CityId = cityId;
        ServerAmount = serverAmount;
    }

    public Coordinates? Coordinates { get; }

    public VpnProtocol? Protocol { get; }

    public ServerGroup ServerGroup { get; }

    public int? CountryId { get; }

    public int? CityId { get; }

    public int ServerAmount { get; }
}
