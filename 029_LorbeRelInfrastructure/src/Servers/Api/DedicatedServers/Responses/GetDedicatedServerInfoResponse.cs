/*
 * A mutable record struct, unlike the sealed record classes beside it, holding the server's public
 * key and endpoint as strings.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;

public record struct GetDedicatedServerInfoResponse(
    [property: JsonPropertyName("server_public_key")]
    string ServerPublicKey,
    [property: JsonPropertyName("server_endpoint")]
    string ServerEndpoint);
