using LorbeRel.Core.Models.Analytics;

namespace BrareVan.LorbeRel.Vpn.Contracts.Requests;

/// <summary>
/// Asks for a reconnect; with <see cref="ReusePreviousServer"/> the same server is used again.
/// </summary>
public sealed class VpnReconnectRequested
{
    public static VpnReconnectRequested Default => new();

    public bool ReusePreviousServer { get; init; }

    public DisconnectAnalyticsData? DisconnectAnalyticsData { get; init; }
}
