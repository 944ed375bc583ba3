/*
 * Maps one dedicated server entry: uuid and ip stay raw strings, status binds to ServerStatus, and
 * location nests Location, then Country, then City.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;

public sealed record DedicatedServer(
    [property: JsonPropertyName("uuid")] string Uuid,
    [property: JsonPropertyName("name")] string Name,
    [property: JsonPropertyName("status")] ServerStatus Status,
    [property: JsonPropertyName("ip")] string Ip,
    [property: JsonPropertyName("location")]
    Location Location
);
