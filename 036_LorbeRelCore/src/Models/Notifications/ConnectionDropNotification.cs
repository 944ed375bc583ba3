/*
 * BaseConnectEvent subtype that adds a read-only Label to timing, server and provider version,
 * always leaving the server description null.
 */
using System;

namespace LorbeRel.Core.Models.Notifications
{
    [Obsolete("Remove once Google analytics are phased out")]
    public class ConnectionDropNotification : BaseConnectEvent
    {
        public string Label { get; }

        public ConnectionDropNotification(int? timeValue, string server, string label, string vpnProviderVersion)
            : base(timeValue, server, null, vpnProviderVersion)
        {
            Label = label;
        }
    }
}
