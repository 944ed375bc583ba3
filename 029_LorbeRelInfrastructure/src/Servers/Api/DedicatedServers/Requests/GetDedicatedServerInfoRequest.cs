/*
 * Carries a device UUID and public key as a JSON body using the snake_case names below.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Requests;

internal record struct GetDedicatedServerInfoRequest(
    [property: JsonPropertyName("device_uuid")]
    string DeviceUuid,
    [property: JsonPropertyName("device_public_key")]
    string DevicePublicKey);
