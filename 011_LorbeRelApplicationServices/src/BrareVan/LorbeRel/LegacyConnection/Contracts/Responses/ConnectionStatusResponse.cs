using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;

/// <summary>
/// The service's current VPN state; Disconnected is the default.
/// </summary>
public sealed class ConnectionStatusResponse
{
    public VpnState State { get; init; }
}
