/*
 * Technology entry of a version-2 server, carrying its Id, its status and metadata that starts as
 * an empty array.
 */
using System;
using LorbeRel.Core.Models.Servers.Contracts;

namespace LorbeRel.Core.Models.Servers.Version2;

public class ServerTechnologyV2
{
    public int Id { get; set; }

    public ServerMetadata[] Metadata { get; set; } = Array.Empty<ServerMetadata>();

    public Status Status { get; set; }
}
