/*
 * Notify wraps the event type and value in VpnAnalyticsEventArgs and invokes the subscribed
 * handler with this object as sender, doing nothing when no handler is set.
 */
using Liberation.Vpn.Telio.Management.Interfaces;
using System;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.Telio.Management
{
    public class TelioAnalytics : ITelioAnalytics
    {
        public EventHandler<VpnAnalyticsEventArgs> AnalyticsEventRaised { get; set; }

        public void Notify(LiberationVpnAnalyticsEventType analyticsEventType, string value)
        {
            AnalyticsEventRaised?.Invoke(this, new VpnAnalyticsEventArgs(analyticsEventType, value));
        }
    }
}
