/*
 * Maps a city JSON object by explicit property names; when identifier is absent, Identifier stays
 * null.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;

public sealed record City(
    [property: JsonPropertyName("id")] int Id,
    [property: JsonPropertyName("name")] string Name,
    [property: JsonPropertyName("latitude")] double Latitude,
    [property: JsonPropertyName("longitude")] double Longitude,
    [property: JsonPropertyName("identifier")]
    string? Identifier = null
);
