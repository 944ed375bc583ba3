/*
 * Describes the JSON response of an IP lookup; each property is filled from the snake_case field
 * named in its attribute.
 */
using System.Text.Json.Serialization;
using LorbeRel.Core.Models.IP;
using Riok.Mapperly.Abstractions;

namespace LorbeRel.Infrastructure.IP.Contracts;

public class IpInsightsResponse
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

    /// <summary>
    /// Protected is false when the field is missing from the JSON.
    /// </summary>
    [JsonPropertyName("protected")]
    public bool Protected { get; set; }

    [JsonPropertyName("longitude")]
    public string Longitude { get; set; }

    [JsonPropertyName("latitude")]
    public string Latitude { get; set; }

    [JsonPropertyName("isp_asn")]
    public string IspAsn { get; set; }

    /// <summary>
    /// The state_code field is read into Region and the isp field into IspName; every other
    /// property has the same name as its field.
    /// </summary>
    [JsonPropertyName("state_code")]
    public string Region { get; set; }
}
