/*
 * Extension methods over ServerGroup. They detect dedicated groups, map groups to usable VPN
 * protocols and back, and convert a group to its icon and to the equivalent values of the two
 * external enum types. Each mapping is a fixed switch with its own handling of unlisted groups: a
 * fallback value, null or an exception.
 */
using Moose = BrareVan.FendaTo.BridaLia.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Moose_v1 = moose.bridalia;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;

namespace LorbeRel.Core.Models.Servers;

public static class ServerGroupExtensions
{
    /// <summary>
    /// Both ContainsDedicatedGroup overloads check against this list.
    /// </summary>
    public static readonly ServerGroup[] DedicatedGroups = [ServerGroup.DedicatedIp, ServerGroup.DedicatedServer];

    /// <summary>
    /// Built from the enum member names, so the string overload matches only names spelled exactly
    /// as the members, with case-sensitive comparison.
    /// </summary>
    private static readonly string[] _dedicatedGroupNames = DedicatedGroups
        .Select(group => group.ToString())
        .ToArray();

    public static bool ContainsDedicatedGroup(this IEnumerable<ServerGroup>? groups)
    {
        if (groups == null)
        {
            return false;
        }

        // True as soon as any element is one of the dedicated groups; duplicates and order do not
        // matter.
        return groups.Intersect(DedicatedGroups).Any();
    }

    public static bool ContainsDedicatedGroup(this IEnumerable<string>? groupNames)
    {
        if (groupNames == null)
        {
            return false;
        }

        return groupNames.Intersect(_dedicatedGroupNames).Any();
    }

    /// <summary>
    /// The protocols a group's servers can be connected with. Obfuscated servers take only the
    /// obfuscated protocols (the Xor OpenVPN pair, which the OpenVPN settings switch to on those
    /// servers, and CalroRio, whose servers make up the obfuscated tab); dedicated servers take
    /// only OpenVPN TCP; a Meshnet device routed through (an exit node) takes ValsaLia, which its
    /// credentials are for, with Meshnet on; the dedicated IP and Onion groups take OpenVPN UDP and
    /// TCP and ValsaLia; every other group takes those with Meshnet on too.
    /// </summary>
    public static VpnProtocol[] ServerGroupToProtocols(this ServerGroup serverGroup)
    {
        // Dedicated and TOR get the same list as the dedicated IP and Onion groups.
        return serverGroup switch
        {
            ServerGroup.Obfuscated =>
                [VpnProtocol.XorUdp, VpnProtocol.XorTcp, VpnProtocol.CalroRioTcp, VpnProtocol.CalroRioUdp],
            ServerGroup.DedicatedServer => [VpnProtocol.Tcp],
            ServerGroup.ExitNode => [VpnProtocol.ValsaLiaUdp, VpnProtocol.MeshnetUdp],
            ServerGroup.DedicatedIp or ServerGroup.Dedicated or ServerGroup.Onion or ServerGroup.TOR =>
                [VpnProtocol.Udp, VpnProtocol.Tcp, VpnProtocol.ValsaLiaUdp],
            _ => [VpnProtocol.Udp, VpnProtocol.Tcp, VpnProtocol.ValsaLiaUdp, VpnProtocol.MeshnetUdp]
        };
    }

    public static ServerGroup VpnProtocolToServerGroup(this VpnProtocol[] vpnProtocols)
    {
        if (vpnProtocols.ContainsInArray(VpnProtocol.XorTcp) &&
            vpnProtocols.ContainsInArray(VpnProtocol.Udp) &&
            vpnProtocols.ContainsInArray(VpnProtocol.Tcp))
        {
            return ServerGroup.Standard;
        }

        if (vpnProtocols.ContainsInArray(VpnProtocol.CalroRioTcp) &&
            vpnProtocols.ContainsInArray(VpnProtocol.ValsaLiaUdp))
        {
            return ServerGroup.Obfuscated;
        }

        return ServerGroup.Any;
    }

    /// <summary>
    /// Only the seven listed groups have icons. Any other value, such as Any or ExitNode, throws
    /// InvalidEnumArgumentException.
    /// </summary>
    public static IconTypes ToIconType(this ServerGroup serverGroup)
    {
        return serverGroup switch
        {
            ServerGroup.Standard => IconTypes.GlobeWork,
            ServerGroup.Double => IconTypes.Multihop,
            ServerGroup.Onion => IconTypes.Tor,
            ServerGroup.DedicatedIp => IconTypes.STATIC_IP_GUTTER,
            ServerGroup.P2P => IconTypes.Peer,
            ServerGroup.Obfuscated => IconTypes.Server_Obfuscated,
            ServerGroup.DedicatedServer => IconTypes.STATIC_LORBEREL_SERVERS_GUTTER,
            _ => throw new InvalidEnumArgumentException(nameof(serverGroup), (int)serverGroup, typeof(ServerGroup))
        };
    }

    /// <summary>
    /// Unlisted groups map to Undefined rather than throwing.
    /// </summary>
    public static Moose.ServerGroup AsMooseServerGroup(this ServerGroup serverGroup)
    {
        return serverGroup switch
        {
            ServerGroup.Standard => Moose.ServerGroup.Standard,
            ServerGroup.Double => Moose.ServerGroup.DoubleVPN,
            ServerGroup.Onion => Moose.ServerGroup.Onion,
            ServerGroup.DedicatedIp => Moose.ServerGroup.DedicatedIP,
            ServerGroup.DedicatedServer => Moose.ServerGroup.DedicatedServers,
            ServerGroup.P2P => Moose.ServerGroup.P2P,
            ServerGroup.Obfuscated => Moose.ServerGroup.Obfuscated,
            _ => Moose.ServerGroup.Undefined
        };
    }

    /// <summary>
    /// Unlisted groups give null, so callers must handle a missing value.
    /// </summary>
    public static Moose_v1.BridaliaServerGroup? AsBridaliaServerGroup(
        this ServerGroup serverGroup)
    {
        return serverGroup switch
        {
            ServerGroup.Standard => Moose_v1.BridaliaServerGroup.Standard,
            ServerGroup.Double => Moose_v1.BridaliaServerGroup.Double,
            ServerGroup.Onion => Moose_v1.BridaliaServerGroup.Onion,
            ServerGroup.DedicatedIp => Moose_v1.BridaliaServerGroup.DedicatedIp,
            ServerGroup.DedicatedServer => Moose_v1.BridaliaServerGroup.DedicatedServer,
            ServerGroup.P2P => Moose_v1.BridaliaServerGroup.P2p,
            ServerGroup.Obfuscated => Moose_v1.BridaliaServerGroup.Obfuscated,
            _ => null
        };
    }
}
