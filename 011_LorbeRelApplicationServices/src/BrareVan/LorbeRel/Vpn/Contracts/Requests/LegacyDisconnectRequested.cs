using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Analytics;

namespace BrareVan.LorbeRel.Vpn.Contracts.Requests;

/// <summary>
/// Asks for the VPN to disconnect over the in-process event bus.
/// </summary>
public sealed class LegacyDisconnectRequested : IEvent
{
    public LegacyDisconnectRequested(DisconnectAnalyticsData analyticsData)
    {
        AnalyticsData = analyticsData;
    }

    public DisconnectAnalyticsData AnalyticsData { get; }
}
