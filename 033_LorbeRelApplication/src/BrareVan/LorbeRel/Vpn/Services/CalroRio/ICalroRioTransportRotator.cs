using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Services.CalroRio;

/// <summary>
/// The transport the UDP flavour of the WireGuard-based protocol currently uses; picking that
/// protocol stores this transport.
/// </summary>
public interface ICalroRioTransportRotator
{
    VpnProtocol CurrentTransport { get; }
}
