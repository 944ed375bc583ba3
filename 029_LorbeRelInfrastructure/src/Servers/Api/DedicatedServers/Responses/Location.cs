/*
 * Maps a location object; its own coordinates sit beside the country, whose nested city carries a
 * second latitude and longitude pair.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;

public sealed record Location(
    [property: JsonPropertyName("country")]
    Country Country,
    [property: JsonPropertyName("id")] int Id,
    [property: JsonPropertyName("latitude")]
    double Latitude,
    [property: JsonPropertyName("longitude")]
    double Longitude
);
