/*
 * Describes a meshnet device. It exposes read-only identity data (DNS name, IP, email, device
 * type, public key and identifier), the connection and routing kind, and support flags. Its
 * settable flags cover incoming and outgoing connections, traffic routing and local network
 * access, and it reports whether the device is local.
 */
using LorbeRel.Core.Meshnet;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.Models
{
    public interface IMeshnetDeviceModel
    {
        string MagicDns { get; }

        string DeviceIp { get; }

        string Email { get; }

        MeshnetDeviceType DeviceType { get; }

        string PublicKey { get; }

        string Identifier { get; }

        MeshnetConnectionType ConnectionType { get; }

        MeshnetTrafficRoutingType TrafficRoutingType { get; }

        bool AllowIncomingConnections { get; set; }

        bool AllowOutgoingConnections { get; set; }

        bool PeerAllowsTrafficRouting { get; set; }

        bool AllowPeerTrafficRouting { get; set; }

        bool IsTrafficRoutingSupported { get; }

        bool IsLocalNetworkAccessSupported { get; }

        bool PeerAllowsLocalNetworkAccess { get; set; }

        bool AllowPeerLocalNetworkAccess { get; set; }

        bool IsLocal { get; }
    }
}
