/*
 * Maps a country JSON object, which nests exactly one City under the "city" key rather than a
 * list.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;

public sealed record Country(
    [property: JsonPropertyName("id")] int Id,
    [property: JsonPropertyName("name")] string Name,
    [property: JsonPropertyName("code")] string Code,
    [property: JsonPropertyName("city")] City City
);
