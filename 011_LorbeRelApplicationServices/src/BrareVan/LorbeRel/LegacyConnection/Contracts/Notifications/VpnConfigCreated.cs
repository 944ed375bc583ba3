using LorbeRel.Core.Vpn;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;

/// <summary>
/// The service wrote a VPN configuration for the given technology and adapter.
/// </summary>
public sealed class VpnConfigCreated
{
    public VpnTechnology VpnTechnology { get; init; }

    public string AdapterName { get; init; } = string.Empty;
}
