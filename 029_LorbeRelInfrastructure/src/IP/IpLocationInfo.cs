/*
 * Pairs a required VPN state with IP details that may be null.
 */
using LorbeRel.Core.Models.IP;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Infrastructure.IP;

public record IpLocationInfo
{
    public required VpnState VpnState { get; init; }

    public IpInfo? IpInfo { get; init; }
}
