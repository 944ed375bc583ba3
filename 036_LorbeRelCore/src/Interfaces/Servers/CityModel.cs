/*
 * Value record for one city: its country, numeric ids, supported VPN protocols and a
 * virtual-server flag.
 */
namespace LorbeRel.Core.Interfaces.Servers;

using Models.Vpn;

public record struct CityModel(
    string CityName,
    string CountryCode,
    string CountryName,
    int CityId,
    int CountryId,
    VpnProtocol[] VpnProtocols,
    bool IsVirtualServer);
