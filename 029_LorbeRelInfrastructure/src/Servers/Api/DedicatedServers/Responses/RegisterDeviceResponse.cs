/*
 * Maps a device JSON object onto a record, binding each property by its attribute name, so uuid
 * fills DeviceUuid and hardware_identifier fills HardwareId.
 */
using System;
using System.Text.Json.Serialization;

namespace LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;

public sealed record RegisterDeviceResponse(
    [property: JsonPropertyName("uuid")]
    Guid DeviceUuid,
    [property: JsonPropertyName("hardware_identifier")]
    string HardwareId,
    [property: JsonPropertyName("public_key")]
    string PublicKey,
    [property: JsonPropertyName("os")] string Os,
    [property: JsonPropertyName("type")] string Type,
    [property: JsonPropertyName("name")] string Name);
