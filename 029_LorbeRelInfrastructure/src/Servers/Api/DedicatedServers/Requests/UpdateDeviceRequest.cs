/*
 * Pairs a public key and name, serialized as the JSON fields public_key and name.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Requests;

public sealed record UpdateDeviceRequest(
    [property: JsonPropertyName("public_key")]
    string PublicKey,
    [property: JsonPropertyName("name")] string Name);
