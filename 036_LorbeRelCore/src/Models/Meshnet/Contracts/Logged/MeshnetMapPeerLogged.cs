/*
 * Gives a loggable view of one Meshnet peer. It holds plain fields for OS, addresses and
 * permission flags, plus a public key, identifier and hostname whose getters return only a
 * shortened form of what was set. ToString renders the object through the shared ToJsonText
 * helper, so log output reads the same properties.
 */
using System;
using System.Text.Json.Serialization;
using LorbeRel.Shared;
using LorbeRel.Shared.JsonUtils;

namespace LorbeRel.Core.Models.Meshnet.Contracts.Logged;

public class MeshnetMapPeerLogged
{
    [JsonPropertyName("os")]
    public string Os { get; set; } = string.Empty;

    /// <summary>
    /// The getter returns only the sanitized copy. The raw value is written to a private field and
    /// then shortened at once by OnPropertyChanged.
    /// </summary>
    [JsonPropertyName("public_key")]
    public string PublicKey
    {
        get => _publicKeySanitized;
        set
        {
            _publicKey = value;
            OnPropertyChanged();
        }
    }

    [JsonPropertyName("ip_addresses")]
    public string[] Addresses { get; set; } = Array.Empty<string>();

    [JsonPropertyName("identifier")]
    public string Identifier
    {
        get => _identifierSanitized;
        set
        {
            _identifier = value;
            OnPropertyChanged();
        }
    }

    [JsonPropertyName("hostname")]
    public string Hostname
    {
        get => _hostnameSanitized;
        set
        {
            _hostname = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Every flag defaults to false, so a flag keeps false when its key is missing from
    /// deserialized JSON.
    /// </summary>
    [JsonPropertyName("is_local")]
    public bool IsLocal { get; set; } = false;

    [JsonPropertyName("allow_incoming_connections")]
    public bool AllowIncomingConnections { get; set; } = false;

    [JsonPropertyName("allow_outgoing_connections")]
    public bool AllowOutgoingConnections { get; set; } = false;

    [JsonPropertyName("peer_allows_traffic_routing")]
    public bool PeerAllowsTrafficRouting { get; set; } = false;

    [JsonPropertyName("allow_peer_traffic_routing")]
    public bool AllowPeerTrafficRouting { get; set; } = false;

    [JsonPropertyName("traffic_routing_supported")]
    public bool TrafficRoutingSupported { get; set; } = false;

    [JsonPropertyName("allow_peer_local_network_access")]
    public bool AllowPeerLocalNetworkAccess { get; set; } = false;

    [JsonPropertyName("peer_allows_local_network_access")]
    public bool PeerAllowsLocalNetworkAccess { get; set; } = false;

    [JsonPropertyName("allow_peer_send_files")]
    public bool AllowPeerSendFiles { get; set; } = false;

    [JsonPropertyName("peer_allows_send_files")]
    public bool PeerAllowsSendFiles { get; set; } = false;

    [JsonPropertyName("always_accept_files")]
    public bool AlwaysAcceptFiles { get; set; } = false;

    /// <summary>
    /// Raw fields are read only by OnPropertyChanged; the matching sanitized fields are what the
    /// getters return.
    /// </summary>
    private string _publicKeySanitized = string.Empty;
    private string _publicKey = string.Empty;
    private string _identifierSanitized = string.Empty;
    private string _identifier = string.Empty;
    private string _hostnameSanitized = string.Empty;
    private string _hostname = string.Empty;

    /// <summary>
    /// Renders the peer as JSON text for logging, using the sanitized getters rather than the raw
    /// fields.
    /// </summary>
    public override string ToString() => this.ToJsonText();

    /// <summary>
    /// All three sanitized copies are refreshed on each setter call, so the last value set for each
    /// field always wins, whatever the order.
    /// </summary>
    private void OnPropertyChanged()
    {
        _publicKeySanitized = Sanitize(_publicKey);
        _identifierSanitized = Sanitize(_identifier);
        _hostnameSanitized = Sanitize(_hostname);
    }

    /// <summary>
    /// Returns empty for values the IsNullOrEmpty check rejects and for any length up to 8.
    /// Otherwise it keeps four characters from each end around "...". For example, the 9-character
    /// "abcdefghi" gives "abcd...fghi": one character is dropped, and the result is 11 characters
    /// long.
    /// </summary>
    private string Sanitize(string notSanitized)
    {
        const int maxAllowedStringLength = 8;

        if (notSanitized.IsNullOrEmpty() || notSanitized.Length <= maxAllowedStringLength)
        {
            return string.Empty;
        }

        return $"{notSanitized[..4]}...{notSanitized[^4..]}";
    }
}
