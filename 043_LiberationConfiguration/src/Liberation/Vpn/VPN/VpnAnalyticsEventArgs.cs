using System;

namespace Liberation.Vpn.VPN
{
    public class VpnAnalyticsEventArgs : EventArgs
    {
        public VpnAnalyticsEventArgs(LiberationVpnAnalyticsEventType eventType, string source)
        {
            EventType = eventType;
            Source = source;
        }

        public LiberationVpnAnalyticsEventType EventType { get; }
        public string Source { get; }
    }
}
