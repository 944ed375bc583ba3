namespace LorbeRel.Core.Interfaces.Servers;

using Models.Vpn;

/// <summary>
/// One country of a server snapshot. CityName and CityCount describe its cities (the name of the
/// only city when there is one).
/// </summary>
public record struct CountryModel(
    string CountryName,
    string CountryCode,
    int CountryId,
    string CityName,
    int CityCount,
    VpnProtocol[] VpnProtocols,
    bool IsVirtualServer);
