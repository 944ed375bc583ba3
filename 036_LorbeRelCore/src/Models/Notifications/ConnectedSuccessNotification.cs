/*
 * Connect event that passes timing, chosen server, established-server description and provider
 * version straight to BaseConnectEvent, adding nothing of its own.
 */
using System;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Models.Notifications
{
    [Obsolete("Remove once Google analytics are phased out")]
    public class ConnectedSuccessNotification : BaseConnectEvent
    {
        public ConnectedSuccessNotification(int? timeValue, string server, ServerDescription serverDescription, string vpnProviderVersion)
            : base(timeValue, server, serverDescription, vpnProviderVersion)
        { }
    }
}
