/*
 * Top-level server list holding servers, groups, locations and technologies, each starting as an
 * empty array. Servers refer to groups and locations by id. The alias binds ServerGroup to the
 * Contracts type.
 */
using System;
using LorbeRel.Core.Models.Servers.Contracts;

namespace LorbeRel.Core.Models.Servers.Version2;

using ServerGroup = LorbeRel.Core.Models.Servers.Contracts.ServerGroup;

public class ServerListPayload
{
    public ServerV2[] Servers { get; set; } = Array.Empty<ServerV2>();

    public ServerGroup[] Groups { get; set; } = Array.Empty<ServerGroup>();

    public ServerLocation[] Locations { get; set; } = Array.Empty<ServerLocation>();

    public ServerTechnology[] Technologies { get; set; } = Array.Empty<ServerTechnology>();
}
