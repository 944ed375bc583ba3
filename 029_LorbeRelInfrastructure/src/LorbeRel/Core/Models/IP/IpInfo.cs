/*
 * Immutable record holding location, ISP and protection details for one IP address.
 */
namespace LorbeRel.Core.Models.IP;

public record IpInfo
(string Ip,
    string  Country,
    string CountryCode,
    string City,
    string IspName,
    bool Protected,
    string Longitude,
    string Latitude,
    string IspAsn,
    string Region
);
