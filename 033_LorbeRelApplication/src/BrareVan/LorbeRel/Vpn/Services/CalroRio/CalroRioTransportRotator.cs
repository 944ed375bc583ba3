using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Services.CalroRio;

/// <summary>
/// Holds the transport the UDP flavour of the WireGuard-based protocol uses. No part rotates it
/// yet, so it stays on the UDP transport of that protocol.
/// </summary>
public class CalroRioTransportRotator : ICalroRioTransportRotator
{
    public VpnProtocol CurrentTransport { get; private set; } = VpnProtocol.CalroRioUdp;
}
