using System;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.Meshnet.Contracts;

/// <summary>
/// One peer of the meshnet map and the permissions each side grants the other.
/// </summary>
public class MeshnetMapPeer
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

    [JsonPropertyName("is_local")]
    public bool IsLocal { get; set; }

    [JsonPropertyName("allow_incoming_connections")]
    public bool AllowIncomingConnections { get; set; }

    [JsonPropertyName("allow_outgoing_connections")]
    public bool AllowOutgoingConnections { get; set; }

    [JsonPropertyName("peer_allows_traffic_routing")]
    public bool PeerAllowsTrafficRouting { get; set; }

    [JsonPropertyName("allow_peer_traffic_routing")]
    public bool AllowPeerTrafficRouting { get; set; }

    [JsonPropertyName("traffic_routing_supported")]
    public bool TrafficRoutingSupported { get; set; }

    [JsonPropertyName("allow_peer_local_network_access")]
    public bool AllowPeerLocalNetworkAccess { get; set; }

    [JsonPropertyName("peer_allows_local_network_access")]
    public bool PeerAllowsLocalNetworkAccess { get; set; }

    [JsonPropertyName("allow_peer_send_files")]
    public bool AllowPeerSendFiles { get; set; }

    [JsonPropertyName("peer_allows_send_files")]
    public bool PeerAllowsSendFiles { get; set; }

    [JsonPropertyName("always_accept_files")]
    public bool AlwaysAcceptFiles { get; set; }
}
