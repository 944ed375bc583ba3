/*
 * Immutable record of IP details; longitude, latitude and the ASN are kept as strings.
 */
namespace LorbeRel.Core.Models.IP;

public record IpInfo(string Ip, string Country, string CountryCode, string City,
    string IspName, bool Protected, string Longitude, string Latitude, string IspAsn, string Region);
