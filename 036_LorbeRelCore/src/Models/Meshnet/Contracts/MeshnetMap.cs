using System;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.Meshnet.Contracts;

/// <summary>
/// This device's meshnet map as the API returns it: its own addresses and keys, its peers, the
/// relay servers and the DNS names; JsonResponse keeps the encrypted raw answer the service sets up from.
/// </summary>
public class MeshnetMap
{
    [JsonPropertyName("os")]
    public string Os { get; set; } = string.Empty;

    [JsonPropertyName("public_key")]
    public string PublicKey { get; set; } = string.Empty;

    [JsonPropertyName("ip_addresses")]
    public string[] Addresses { get; set; } = Array.Empty<string>();

    [JsonPropertyName("identifier")]
    public string Identifier { get; set; } = string.Empty;

    [JsonPropertyName("hostname")]
    public string Hostname { get; set; } = string.Empty;

    [JsonPropertyName("nickname")]
    public string Nickname { get; set; } = string.Empty;

    [JsonPropertyName("peers")]
    public MeshnetMapPeer[] Peers { get; set; } = Array.Empty<MeshnetMapPeer>();

    [JsonPropertyName("derp_servers")]
    public MeshnetDerpServers[] DerpServers { get; set; } = Array.Empty<MeshnetDerpServers>();

    [JsonPropertyName("dns")]
    public MeshnetDns Dns { get; set; } = new MeshnetDns();

    [JsonIgnore]
    public MeshnetJsonResponse JsonResponse { get; set; } = new MeshnetJsonResponse();
}
