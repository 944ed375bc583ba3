/*
 * Version-2 server record with identity, host, load, status, technologies and specifications.
 * Group and location membership is kept as id arrays.
 */
using System;
using System.Text.Json.Serialization;
using LorbeRel.Core.Models.Servers.Contracts;

namespace LorbeRel.Core.Models.Servers.Version2;

public class ServerV2
{
    public int Id { get; set; }

    public string Name { get; set; }

    public string Station { get; set; }

    public string HostName { get; set; }

    public int Load { get; set; }

    public Status Status { get; set; }

    public ServerTechnologyV2[] Technologies { get; set; } = Array.Empty<ServerTechnologyV2>();

    public ServerSpecification[] Specifications { get; set; } = Array.Empty<ServerSpecification>();

    /// <summary>
    /// Bound to "group_ids" and "location_ids". Both start empty, so a missing JSON property gives
    /// no memberships rather than null.
    /// </summary>
    [JsonPropertyName("group_ids")]
    public int[] GroupIDs { get; set; } = Array.Empty<int>();

    [JsonPropertyName("location_ids")]
    public int[] LocationIDs { get; set; } = Array.Empty<int>();
}
