/*
 * Decides which VPN state a server-list row should show. A meshnet device row reports its own
 * state. Any other row shows the current connection's state only when it corresponds to that
 * connection, and Unknown otherwise. Dedicated-server rows match by group and identifier. Other
 * rows are expanded into candidate servers, filtered by group, and compared with the connected
 * server through HaveSameIdentity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.DedicatedIp;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.DedicatedServers;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.Speciality;
using LorbeRel.Core.Models.Servers;
using Server = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server;
using ViewModelMeshnet = LorbeRel.Application.ViewModels.Meshnet.Models;
using Country = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Country;
using City = LorbeRel.Application.ViewModels.Servers.ServerList.Models.City;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public static class CurrentServerConnectionStateResolver
{
    public static ServerVpnState Resolve(CurrentServerConnectionInfo? currentServer, object target)
    {
        // Meshnet rows carry their own connection state, so they are answered before the null
        // check and need no current server.
        if (target is ViewModelMeshnet.MeshnetDeviceModel viewModelMeshnet)
        {
            return viewModelMeshnet.ConnectionState.VpnState;
        }

        if (currentServer is null)
        {
            return ServerVpnState.Unknown;
        }

        // Dedicated servers match on the connection group plus a case-insensitive identifier
        // comparison, not on server identity as the other row kinds do.
        if (target is DedicatedServer dedicatedServer)
        {
            return currentServer.State.Type == ServerGroup.DedicatedServers
            && string.Equals(currentServer.DedicatedServerUuid, dedicatedServer.Uuid, StringComparison.OrdinalIgnoreCase)
                ? currentServer.State.VpnState
                : ServerVpnState.Unknown;
        }

        if (currentServer.Server is null)
        {
            return ServerVpnState.Unknown;
        }

        // Each row kind yields the servers it holds only when its group fits the connection's
        // group; kinds that don't fit give null, which the final check treats as no match.
        IEnumerable<Server>? targetServers = target switch
        {
            DedicatedIpServer dedicatedIp when currentServer.State.Type == ServerGroup.DedicatedIpServers =>
                new[] { dedicatedIp.Server },
            Server server =>
                GetTargetServers(currentServer, server),
            City city when IsCurrentServerTypeStandard(currentServer) =>
                city.Servers,
            Country country when IsCurrentServerTypeStandard(currentServer) =>
                country.Cities.SelectMany(city => city.Servers),
            SpecialityServer { Group: var group } specialityServer when currentServer.State.Type == group =>
                new[] { specialityServer.Server },
            SpecialityCity { Group: var group } specialityCity when currentServer.State.Type == group =>
                specialityCity.City.Servers,
            SpecialityCountry { Group: var group } specialityCountry when currentServer.State.Type == group =>
                specialityCountry.SpecialityCities.SelectMany(city => city.City.Servers),
            _ =>
                null
        };

        // One matching server is enough for a whole city or country to show the connection state.
        return targetServers?.Any(server => HaveSameIdentity(currentServer.Server, server)) ?? false
            ? currentServer.State.VpnState
            : ServerVpnState.Unknown;
    }

    private static IEnumerable<Server>? GetTargetServers(CurrentServerConnectionInfo currentServer, Server server)
    {
        // A plain server row qualifies for a standard connection, or when the connection's group
        // is among its categories; a missing description counts as no categories.
        return IsCurrentServerTypeStandard(currentServer)
               || (server.Description?.MetaData.Categories ?? []).Contains(currentServer.State.Type)
            ? new[] { server }
            : null;
    }

    private static bool IsCurrentServerTypeStandard(CurrentServerConnectionInfo currentServer)
    {
        return !(currentServer.State.Type is
            ServerGroup.DoubleVpnServers or
            ServerGroup.OnionOverVpn or
            ServerGroup.DedicatedIpServers or
            ServerGroup.ObfuscatedServers);
    }

    private static bool HaveSameIdentity(ServerDescription first, Server second)
    {
        var firstId = first.ServerConnectRelatedInfo.Id;
        var secondId = second.Description?.ServerConnectRelatedInfo.Id;

        // Ids decide only when both are positive; otherwise names are compared case-insensitively.
        // Example: ids 0 and 42 fall back to names, while 42 and 42 match without checking names.
        return firstId > 0 && secondId is > 0
            ? firstId == secondId
            : string.Equals(first.ServerConnectRelatedInfo.Name, second.Name, StringComparison.OrdinalIgnoreCase);
    }
}
