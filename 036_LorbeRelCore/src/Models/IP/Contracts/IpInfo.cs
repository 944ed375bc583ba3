/*
 * JSON contract for an IP lookup response; longitude and latitude arrive as strings rather than
 * numbers, and some JSON names differ from the property names.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.IP.Contracts;

public class IpInfo
{
    [JsonPropertyName("ip")]
    public string Ip { get; set; }

    [JsonPropertyName("country")]
    public string Country { get; set; }

    [JsonPropertyName("country_code")]
    public string CountryCode { get; set; }

    [JsonPropertyName("city")]
    public string City { get; set; }

    [JsonPropertyName("isp")]
    public string IspName { get; set; }

    [JsonPropertyName("protected")]
    public bool Protected { get; set; }

    [JsonPropertyName("longitude")]
    public string Longitude { get; set; }

    [JsonPropertyName("latitude")]
    public string Latitude { get; set; }

    [JsonPropertyName("isp_asn")]
    public string IspAsn { get; set; }

    /// <summary>
    /// Bound to state_code, so Region holds the state code from the response.
    /// </summary>
    [JsonPropertyName("state_code")]
    public string Region { get; set; }
}
