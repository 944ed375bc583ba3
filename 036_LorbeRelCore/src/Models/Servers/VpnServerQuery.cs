/*
 * Describes which VPN server to look for: protocol, group, optional country, city or specific
 * server, and dedicated IP options. Only Protocol and ServerGroup can change after creation.
 */
using LorbeRel.Core.Models.Vpn;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.Servers;

public class VpnServerQuery
{
    public VpnServerQuery() { }

    /// <summary>
    /// System.Text.Json builds instances through this constructor, matching parameters to
    /// properties by name. Omitted optional values stay null, and DedicatedIpExcluded stays false.
    /// </summary>
    [JsonConstructor]
    public VpnServerQuery(VpnProtocol? protocol, ServerGroup serverGroup, int? countryId = null, int? cityId = null,
        int? specificServerID = null, bool dedicatedIpExcluded = false, string? dedicatedServerUuid = null)
    {
        this.Protocol = protocol;
        this.ServerGroup = serverGroup;
        this.CountryId = countryId;
        this.CityId = cityId;
        this.SpecificServerID = specificServerID;
        this.DedicatedIpExcluded = dedicatedIpExcluded;
        this.DedicatedServerUuid = dedicatedServerUuid;
    }

    public bool DedicatedIpExcluded { get; init; }

    public VpnProtocol? Protocol { get; set; }

    public ServerGroup ServerGroup { get; set; }

    public int? CountryId { get; init; }

    public int? CityId { get; init; }

    public int? SpecificServerID { get; init; }

    public string? DedicatedServerUuid { get; init; }
}
