/*
 * Obsolete-marked connection timing event adding a ConnectionTimeTrackType action to
 * BaseConnectEvent; it passes null as the base's third argument, and the provider version is
 * optional.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.ConnectionTimeTracking;

[Obsolete("Remove once Google analytics are phased out")]
public sealed class ConnectingTimeTrackNotification : BaseConnectEvent
{
    public ConnectionTimeTrackType Action { get; }

    public ConnectingTimeTrackNotification(int? timeValue,
        ConnectionTimeTrackType action,
        string server,
        string vpnProviderVersion = null) : base(timeValue, server, null, vpnProviderVersion)
    {
        Action = action;
    }
}
