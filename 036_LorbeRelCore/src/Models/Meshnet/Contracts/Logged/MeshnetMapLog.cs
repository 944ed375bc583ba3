/*
 * Builds a loggable copy of a Meshnet map by turning the map into JSON text and reading that text
 * back into this class. The public key, identifier and hostname setters store the raw value
 * privately, and their getters return only a shortened form. Peers are read into
 * MeshnetMapPeerLogged, which shortens the same three fields in the same way.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Shared;
using LorbeRel.Shared.JsonUtils;
using MeshnetDerpServerLogged = LorbeRel.Core.Models.Meshnet.Contracts.Logged.MeshnetDerpServerLogged;
using MeshnetMap = LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap;

namespace LorbeRel.Core.Models.Meshnet.Contracts.Logged;

public class MeshnetMapLog
{
    [JsonPropertyName("os")]
    public string Os { get; set; } = string.Empty;

    /// <summary>
    /// Reads return the sanitized form; the raw key set here is kept only so OnPropertyChanged can
    /// derive that form from it.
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

    [JsonPropertyName("peers")]
    public MeshnetMapPeerLogged[] Peers { get; set; } = Array.Empty<MeshnetMapPeerLogged>();

    [JsonPropertyName("derp_servers")]
    public MeshnetDerpServerLogged[] DerpServers { get; set; } = Array.Empty<MeshnetDerpServerLogged>();

    /// <summary>
    /// Sanitized fields start empty, which matches what Sanitize returns for an empty raw value.
    /// </summary>
    private string _publicKeySanitized = string.Empty;
    private string _publicKey = string.Empty;
    private string _identifierSanitized = string.Empty;
    private string _identifier = string.Empty;
    private string _hostnameSanitized = string.Empty;
    private string _hostname = string.Empty;

    /// <summary>
    /// Each setter runs while deserialization fills the object, so the result never exposes raw
    /// values. Keys are matched by their JsonPropertyName names, and a key missing from the text
    /// leaves that property at its default. Deserialize returns null when the text is the JSON
    /// literal null.
    /// </summary>
    public static MeshnetMapLog FromMeshnetMap(MeshnetMap meshnetMap)
    {
        var jsonText = meshnetMap.ToJsonText();
        return JsonSerializer.Deserialize<MeshnetMapLog>(jsonText);
    }

    /// <summary>
    /// All three values are recomputed on every setter call, whichever property changed. Because of
    /// this, the order in which the serializer sets them does not matter.
    /// </summary>
    private void OnPropertyChanged()
    {
        _publicKeySanitized = Sanitize(_publicKey);
        _identifierSanitized = Sanitize(_identifier);
        _hostnameSanitized = Sanitize(_hostname);
    }

    /// <summary>
    /// Values rejected by the IsNullOrEmpty check, and values of 8 characters or fewer, give an
    /// empty string. Longer values keep their first four and last four characters. For example, the
    /// 12-character "abcdefghijkl" becomes "abcd...ijkl", while an 8-character value becomes "".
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
