/*
 * Maps a ServerGroup to the ConnectionType that the connection view models use.
 */
using LorbeRel.Application.ViewModels.Connection;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Extensions;

public static class ServerGroupExtensions
{
    public static ConnectionType ToConnectionType(this ServerGroup serverGroup) =>
        serverGroup switch
        {
            ServerGroup.Standard or ServerGroup.Knocknock => ConnectionType.Standard,
            ServerGroup.Onion or ServerGroup.P2P or ServerGroup.Obfuscated or ServerGroup.Dedicated => ConnectionType.Specialty,
            _ => ConnectionType.Unknown
        };
}
