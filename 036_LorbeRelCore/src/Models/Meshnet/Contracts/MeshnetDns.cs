using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.Meshnet.Contracts;

/// <summary>
/// The meshnet map's DNS part: host name to meshnet IP.
/// </summary>
public class MeshnetDns
{
    [JsonPropertyName("hosts")]
    public Dictionary<string, string> Hosts { get; set; } = new Dictionary<string, string>();
}
