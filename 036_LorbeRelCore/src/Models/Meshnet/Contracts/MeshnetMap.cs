using System;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.Meshnet.Contracts;

/// <summary>
/// This device's meshnet map from the API: its own identity, its peers and the relay servers.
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

    [JsonPropertyName("peers")]
    public MeshnetMapPeer[] Peers { get; set; } = Array.Empty<MeshnetMapPeer>();

    [JsonPropertyName("derp_servers")]
    public MeshnetDerpServers[] DerpServers { get; set; } = Array.Empty<MeshnetDerpServers>();
}
