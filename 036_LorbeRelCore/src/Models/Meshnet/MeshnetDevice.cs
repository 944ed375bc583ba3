/*
 * Describes one Meshnet device: identity strings that only constructors set, permission and state
 * flags that any code may change, and helpers that check its IP, render it as JSON and pick a
 * display name. Each constructor chains into the one with fewer arguments, so the identifier is
 * set first and the larger constructors add more values on top.
 */
using System.Net;
using LorbeRel.Core.Meshnet;
using LorbeRel.Shared.JsonUtils;

namespace LorbeRel.Core.Models.Meshnet;

public class MeshnetDevice
{
    /// <summary>
    /// Identity strings default to empty and are set only by constructors; Nickname is the one
    /// settable string, and it starts null.
    /// </summary>
    public string MagicDns { get; } = string.Empty;
    public string DeviceIp { get; } = string.Empty;
    public string Email { get; } = string.Empty;
    public string PublicKey { get; } = string.Empty;

    public DeviceType DeviceType { get; }

    public bool AllowIncomingConnections { get; set; }
    public bool AllowOutgoingConnections { get; set; }
    public bool PeerAllowsTrafficRouting { get; set; }
    public bool AllowPeerTrafficRouting { get; set; }
    public bool IsTrafficRoutingSupported { get; set; }

    public bool PeerAllowsSendFiles { get; set; }
    public bool AllowPeerSendFiles { get; set; }
    public bool PeerAllowsLocalNetworkAccess { get; set; }
    public bool AllowPeerLocalNetworkAccess { get; set; }
    public bool IsLocalNetworkAccessSupported { get; set; }
    public bool IsLocal { get; set; }
    public bool IsOnline { get; set; }
    public bool IsRoutingTrafficTrough { get; set; }
    public bool ConnectingToPeer { get; set; }
    public bool AlwaysAcceptFiles { get; set; }
    public bool? IsRouting { get; set; }
    public string Nickname { get; set; }

    public string Identifier { get; } = string.Empty;

    /// <summary>
    /// Leaves Identifier empty, DeviceType at its default value and every flag false.
    /// </summary>
    public MeshnetDevice()
    { }

    public MeshnetDevice(string identifier) => Identifier = identifier;

    public MeshnetDevice(
        string identifier,
        string magicDns,
        string nickname,
        string deviceIp,
        DeviceType deviceType) : this(identifier)
    {
        MagicDns = magicDns;
        Nickname = nickname;
        DeviceIp = deviceIp;
        DeviceType = deviceType;
    }

    /// <summary>
    /// The nullable online and routing-through flags fall back to false when null, while IsRouting
    /// stays nullable and keeps a null as passed.
    /// </summary>
    public MeshnetDevice(
        string magicDns,
        string nickname,
        string deviceIp,
        string email,
        DeviceType deviceType,
        bool allowIncomingConnections,
        bool allowOutgoingConnections,
        bool peerAllowsTrafficRouting,
        bool allowPeerTrafficRouting,
        bool isTrafficRoutingSupported,
        string publicKey,
        string identifier,
        bool isLocal,
        bool peerAllowsLocalNetworkAccess,
        bool allowPeerLocalNetworkAccess,
        bool peerAllowsSendFiles,
        bool allowPeerSendFiles,
        bool alwaysAcceptFiles,
        bool? isRouting,
        bool? isOnline,
        bool? isRoutingTrafficTrough)
        : this(identifier, magicDns, nickname, deviceIp, deviceType)
    {
        Email = email;
        AllowIncomingConnections = allowIncomingConnections;
        AllowOutgoingConnections = allowOutgoingConnections;
        PeerAllowsTrafficRouting = peerAllowsTrafficRouting;
        AllowPeerTrafficRouting = allowPeerTrafficRouting;
        IsTrafficRoutingSupported = isTrafficRoutingSupported;
        PublicKey = publicKey;
        IsLocal = isLocal;
        PeerAllowsLocalNetworkAccess = peerAllowsLocalNetworkAccess;
        AllowPeerLocalNetworkAccess = allowPeerLocalNetworkAccess;
        IsLocalNetworkAccessSupported = isTrafficRoutingSupported;
        PeerAllowsSendFiles = peerAllowsSendFiles;
        AllowPeerSendFiles = allowPeerSendFiles;
        AlwaysAcceptFiles = alwaysAcceptFiles;
        IsRouting = isRouting;
        IsOnline = isOnline ?? false;
        IsRoutingTrafficTrough = isRoutingTrafficTrough ?? false;
    }

    /// <summary>
    /// True only when DeviceIp parses as an IPv4 or IPv6 address; the default empty DeviceIp gives
    /// false.
    /// </summary>
    public bool HasValidIp() => IPAddress.TryParse(DeviceIp, out _);

    /// <summary>
    /// Returns the JSON text produced by the ToJsonText extension.
    /// </summary>
    public override string ToString() => this.ToJsonText();

    /// <summary>
    /// Falls back to MagicDns when Nickname is null or empty, while a nickname of only spaces is
    /// still returned. Example: Nickname "" and MagicDns "pc.mesh" returns "pc.mesh".
    /// </summary>
    public string GetDeviceDisplayName()
    {
        if (!string.IsNullOrEmpty(Nickname))
        {
            return Nickname;
        }
        return MagicDns;
    }
}
