/*
 * BaseConnectEvent subtype that adds a State string; it passes neither description nor provider
 * version, so both stay null.
 */
using System;

namespace LorbeRel.Core.Models.Notifications
{
    [Obsolete("Remove once Google analytics are phased out")]
    public class ConnectionResetNotification : BaseConnectEvent
    {
        public string State { get; }

        public ConnectionResetNotification(int? timeValue, string server, string state)
            : base(timeValue, server, null)
        {
            State = state;
        }
    }
}
