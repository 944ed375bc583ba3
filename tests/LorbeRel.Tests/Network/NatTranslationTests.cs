/*
 * Builds NAT state with one meshnet client and a gateway address. It sends a hand-built TCP packet
 * out through the forward handler and a reply back through the local-network handler, and checks
 * that addresses and ports are rewritten both ways. A second test checks that a client reaches a
 * private address only after it is granted local network access. The class is unsafe because the
 * parsed headers are read through pointers.
 */
using System.Net;
using LorbeRel.Nat;
using LorbeRel.Nat.Entities;
using LorbeRel.Nat.Interfaces;
using LorbeRel.Nat.Mapping;
using MelranexDivertSharp.MelranexDivert;
using Divert = MelranexDivertSharp.MelranexDivert.WinDivert;

namespace LorbeRel.Tests.Network;

public unsafe class NatTranslationTests
{
    private sealed class FixedTime : ITimeProvider
    {
        /// <summary>
        /// A fixed clock keeps any time-based state of the mapping the same on every run.
        /// </summary>
        public DateTime Now { get; } = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }

    // A 40-byte IPv4/TCP packet; addresses and ports in network byte order.
    private static WinDivertBuffer TcpPacket(string src, ushort srcPort, string dst, ushort dstPort)
    {
        var p = new byte[40];
        // Only these header bytes are set; every other byte stays zero.
        p[0] = 0x45; p[3] = 40; p[8] = 64; p[9] = 6; p[32] = 0x50;
        // The source address goes at byte 12 and the destination address at byte 16.
        IPAddress.Parse(src).GetAddressBytes().CopyTo(p, 12);
        IPAddress.Parse(dst).GetAddressBytes().CopyTo(p, 16);
        // Ports are written high byte first at bytes 20 to 23.
        p[20] = (byte)(srcPort >> 8); p[21] = (byte)srcPort; p[22] = (byte)(dstPort >> 8); p[23] = (byte)dstPort;
        return new WinDivertBuffer(p);
    }

    [Fact]
    public void ClientPacketGoesOutFromGatewayAndReplyComesBackToClient()
    {
        var nat = new NatConfiguration(new FixedTime(), new RoutingOptions(), new InternalNatEvents())
        {
            Clients = new[] { IPAddress.Parse("100.64.0.2") }
        };
        nat.Routing.Gateway.Ip = IPAddress.Parse("192.168.1.10");
        // Both handlers below take this same TCP map, so the reply finds the entry the outgoing
        // packet created.
        var map = nat.Routing.GetMap(ProtocolKind.Tcp);

        using var outgoing = TcpPacket("100.64.0.2", 5555, "203.0.113.5", 443);
        var parsedOut = Divert.WinDivertHelperParsePacket(outgoing, 40);
        // The handler reports where the packet goes next and rewrites its source to the gateway
        // address in place.
        Assert.Equal((TargetInterface.NetworkToLocalMachine, true), nat.Handlers.OnForwardPacket(parsedOut, ProtocolKind.Tcp, map));
        Assert.Equal(IPAddress.Parse("192.168.1.10"), parsedOut.IPv4Header->SrcAddr);
        // The gateway port is chosen by the mapping, so it is read back from the rewritten packet
        // instead of being assumed.
        var gatewayPort = parsedOut.TcpHeader->SrcPort;

        using var reply = TcpPacket("203.0.113.5", 443, "192.168.1.10", gatewayPort);
        var parsedReply = Divert.WinDivertHelperParsePacket(reply, 40);
        // The reply is sent on toward the client, with its destination rewritten to the client's
        // address and original port.
        Assert.Equal((TargetInterface.Forward, true), nat.Handlers.OnLocalNetworkPacket(parsedReply, ProtocolKind.Tcp, map));
        Assert.Equal(IPAddress.Parse("100.64.0.2"), parsedReply.IPv4Header->DstAddr);
        Assert.Equal(5555, parsedReply.TcpHeader->DstPort);
    }

    [Fact]
    public void MeshnetClientReachesPrivateNetworkOnlyWithLocalNetworkAccess()
    {
        var routing = new RouteMapping(new RoutingOptions());
        var pair = new IpPortPair
        {
            Local = new IpPort { Ip = new IpV4("100.64.0.2") },
            Remote = new IpPort { Ip = new IpV4("192.168.1.20") }
        };
        Assert.False(PacketHandlers.ShouldHaveLocalAccess(pair, routing));
        routing.SetClientsRights(pair.Local.Ip, new ClientRights { LocalNetworkAccess = true });
        Assert.True(PacketHandlers.ShouldHaveLocalAccess(pair, routing));
    }
}
