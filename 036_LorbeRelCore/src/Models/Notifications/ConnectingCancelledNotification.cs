/*
 * BaseConnectEvent subtype that always passes null as server description, so only timing, server
 * and provider version are set.
 */
using System;

namespace LorbeRel.Core.Models.Notifications
{
    [Obsolete("Remove once Google analytics are phased out")]
    public class ConnectingCancelledNotification : BaseConnectEvent
    {
        public ConnectingCancelledNotification(int? timeValue, string server, string vpnProviderVersion)
            : base(timeValue, server, null, vpnProviderVersion)
        { }
    }
}
