/*
 * Holds a device's hardware identifier, public key, OS, type and name, each serialized by
 * System.Text.Json under the snake_case name its attribute gives.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Requests;

public sealed record RegisterDeviceRequest(
    [property: JsonPropertyName("hardware_identifier")]
    string HardwareIdentifier,
    [property: JsonPropertyName("public_key")]
    string PublicKey,
    [property: JsonPropertyName("os")] string Os,
    [property: JsonPropertyName("type")] string Type,
    [property: JsonPropertyName("name")] string Name);
