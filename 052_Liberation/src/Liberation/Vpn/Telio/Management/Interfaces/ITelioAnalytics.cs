/*
 * Exposes the analytics handler as a settable delegate rather than an event, beside Notify.
 */
using System;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.Telio.Management.Interfaces
{
    public interface ITelioAnalytics
    {
        EventHandler<VpnAnalyticsEventArgs> AnalyticsEventRaised { get; set; }
        void Notify(LiberationVpnAnalyticsEventType analyticsEventType, string value);
    }
}
