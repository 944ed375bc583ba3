using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.Meshnet.Contracts;

/// <summary>
/// This device's details sent to the API when accepting a meshnet invitation.
/// </summary>
public class MeshnetAcceptInviteInfo
{
    [JsonPropertyName("allow_incoming_connections")]
    public bool AllowIncomingConnection { get; set; }

    [JsonPropertyName("allow_peer_traffic_routing")]
    public bool AllowTrafficRouting { get; set; }

    [JsonPropertyName("allow_peer_local_network_access")]
    public bool AllowPeerLocalNetworkAccess { get; set; }

    [JsonPropertyName("allow_peer_send_files")]
    public bool AllowPeerSendFiles { get; set; }
}
