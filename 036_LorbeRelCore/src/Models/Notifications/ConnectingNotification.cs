/*
 * BaseConnectEvent subtype with a null server description; the provider version is optional and
 * also defaults to null.
 */
using System;

namespace LorbeRel.Core.Models.Notifications
{
    [Obsolete("Remove once Google analytics are phased out")]
    public class ConnectingNotification : BaseConnectEvent
    {
        public ConnectingNotification(int? timeValue, string server, string vpnProviderVersion = null)
            : base(timeValue, server, null, vpnProviderVersion)
        { }
    }
}
