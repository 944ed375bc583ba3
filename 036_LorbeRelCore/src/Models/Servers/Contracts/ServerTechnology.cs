/*
 * Technology attached to a server. Its Type is bound to the JSON name "identifier", Metadata
 * starts empty and Pivot carries its status.
 */
using System;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.Servers.Contracts;

public class ServerTechnology
{
    public int Id { get; set; }

    [JsonPropertyName("identifier")]
    public ServerTechnologyType Type { get; set; }

    public ServerMetadata[] Metadata { get; set; } = Array.Empty<ServerMetadata>();

    public ServerTechnologyPivot Pivot { get; set; }
}
