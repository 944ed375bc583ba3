/*
 * Describes one connect request from the UI: a server query, an optional direct server, a
 * connection type, analytics data, and flags for retry, recovery and new-flow handling. Retry and
 * IsRecoveryRetry are computed from other properties, not stored. Clone makes a shallow copy.
 * ToString flattens the main fields into one pipe-separated line.
 */
using System;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Models.UiStates;

public class UiConnectParameters : ICloneable
{
    /// <summary>
    /// Every new instance builds its own query from a fresh, unconfigured builder.
    /// </summary>
    public VpnServerQuery Query { get; set; } = new VpnServerQueryBuilder().Build();
    public ServerDescription? DirectServerToConnect { get; set; }
    public ConnectionType? ConnectionType { get; set; }
    public ConnectAnalyticsData? AnalyticsData { get; set; }
    public string? RecentName { get; set; }
    /// <summary>
    /// True only when RetryCycle is positive. For example, 0 gives false, 2 gives true, and a
    /// negative value also gives false.
    /// </summary>
    public bool Retry => RetryCycle > 0;
    public int ProtocolServerCount { get; set; }
    public int RetryCycle { get; set; }
    public bool FromNoNet { get; set; }
    public bool FromBrokenTunnel { get; set; }
    public bool FromPause { get; set; }
    public bool IsNetworkReset { get; set; }
    public bool InitiateNewFlow { get; set; }
    /// <summary>
    /// True when either FromNoNet or FromBrokenTunnel is set; FromPause does not count toward this.
    /// </summary>
    public bool IsRecoveryRetry => FromNoNet || FromBrokenTunnel;

    /// <summary>
    /// False when no direct server is set; otherwise it mirrors that server's IsExitNode flag.
    /// </summary>
    public bool IsMeshnetPeerConnection() =>
        DirectServerToConnect?.ServerConnectRelatedInfo.IsExitNode ?? false;

    /// <summary>
    /// MemberwiseClone copies references, so the original and the clone share the same Query,
    /// DirectServerToConnect and AnalyticsData objects.
    /// </summary>
    public object Clone() => MemberwiseClone();

    /// <summary>
    /// Leaves out AnalyticsData, RecentName and the raw RetryCycle; the derived Retry flag appears
    /// instead.
    /// </summary>
    public override string ToString() => string.Join(" | ",
        $"Protocol: {Query.Protocol}",
        $"ServerGroup: {Query.ServerGroup}",
        $"CountryId: {Query.CountryId}",
        $"CityId: {Query.CityId}",
        $"DirectServer: {DirectServerToConnect}",
        $"UiConnectionType: {ConnectionType}",
        $"Retry: {Retry}",
        $"ProtocolServerCount: {ProtocolServerCount}",
        $"FromNoNet: {FromNoNet}",
        $"FromBrokenTunnel: {FromBrokenTunnel}",
        $"FromPause: {FromPause}",
        $"IsNetworkReset: {IsNetworkReset}",
        $"InitiateNewFlow: {InitiateNewFlow}"
        );
}
