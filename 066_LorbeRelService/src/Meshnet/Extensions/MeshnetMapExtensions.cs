/*
 * Builds the hostname-to-IP table reported as the active meshnet DNS, starting from the map's
 * hosts and adding nickname aliases.
 */
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Models.Meshnet.Contracts;

namespace LorbeRel.Service.Meshnet.Extensions;

internal static class MeshnetMapExtensions
{
    /// <summary>
    /// Returns what service "thinks" are the active DNS - essentially just hostname -> previously selected IP mappings,
    /// plus our custom aliases.
    /// </summary>
    public static Dictionary<string, string> GetAllDnsHosts(this MeshnetMap meshnetMap)
    {
        var peersWithNameAndIp = meshnetMap.Peers.Where(x => !string.IsNullOrWhiteSpace(x.Nickname)).ToArray();

        var hosts = meshnetMap.Dns.Hosts;
        var hostMap = new Dictionary<string, string>(hosts);

        foreach (var peer in peersWithNameAndIp)
        {
            // A nickname points at its peer's IP only when the peer's hostname is in the hosts
            // list. For example, hostname pc1 mapped to X with nickname office adds office -> X.
            if (hosts.TryGetValue(peer.Hostname, out var ip))
            {
                hostMap[peer.Nickname] = ip;
            }
        }

        if (!string.IsNullOrEmpty(meshnetMap.Nickname))
        {
            // This machine's own nickname is added even when its hostname is missing from hosts,
            // and then its value is null.
            hosts.TryGetValue(meshnetMap.Hostname, out var nickname);
            hostMap[meshnetMap.Nickname] = nickname;
        }

        // Entries are returned ordered by their IP string.
        return hostMap.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
    }
}
