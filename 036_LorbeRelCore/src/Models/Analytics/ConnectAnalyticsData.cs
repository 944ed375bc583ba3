/*
 * Mutable set of analytics details about one connect attempt: retry and pause flags, the origin,
 * an optional nested disconnect record, and the protocol retry sequence. DisconnectAnalyticsData
 * and PauseInitialDuration are init-only and fixed once the object is created. The other members
 * remain settable.
 */
using System;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.Analytics;

public class ConnectAnalyticsData
{
    public bool AutoConnectRetry { get; set; }

    public bool AutoPause { get; set; }

    public bool ConnectionFromPause { get; set; }

    public DisconnectAnalyticsData? DisconnectAnalyticsData { get; init; }

    public TimeSpan PauseInitialDuration { get; init; }

    public string CustomAnalyticName { get; set; }

    public string AnalyticsSource { get; set; }

    public RetryAnalytic? RetryAnalytic { get; set; }

    public ConnectOrigin Origin { get; set; }

    /// <summary>
    /// The UI source ConnectionAnalyticService reports a connect intent for; Unknown reports none.
    /// </summary>
    public LorbeRel.Core.Models.UiStates.ConnectionAnalyticType ConnectionAnalyticType { get; set; }

    /// <summary>
    /// Starts as an empty array rather than null, so readers can enumerate it without checking.
    /// </summary>
    public VpnProtocol[] RetrySequence { get; set; } = [];
}
