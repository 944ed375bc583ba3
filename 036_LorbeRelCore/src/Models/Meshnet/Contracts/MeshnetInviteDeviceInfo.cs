using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.Meshnet.Contracts;

/// <summary>
/// The invitation sent to the API when inviting another user's device to meshnet.
/// </summary>
public class MeshnetInviteDeviceInfo
{
    [JsonPropertyName("email")]
    public string Email { get; set; } = string.Empty;

    [JsonPropertyName("allow_incoming_connections")]
    public bool AllowIncomingConnection { get; set; }

    [JsonPropertyName("allow_peer_traffic_routing")]
    public bool AllowTrafficRouting { get; set; }

    [JsonPropertyName("allow_peer_local_network_access")]
    public bool AllowPeerLocalNetworkAccess { get; set; }

    [JsonPropertyName("allow_peer_send_files")]
    public bool AllowPeerSendFiles { get; set; }
}
