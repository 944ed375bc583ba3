/*
 * BaseConnectEvent subtype with no fields of its own; the server description is always passed as
 * null.
 */
using System;

namespace LorbeRel.Core.Models.Notifications
{
    [Obsolete("Remove once Google analytics are phased out")]
    public class DisconnectedNotification : BaseConnectEvent
    {
        public DisconnectedNotification(int? timeValue, string server, string vpnProviderVersion)
            : base(timeValue, server, null, vpnProviderVersion)
        { }
    }
}
