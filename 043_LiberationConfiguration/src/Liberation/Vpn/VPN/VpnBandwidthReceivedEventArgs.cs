using System;

namespace Liberation.Vpn.VPN
{
    public class VpnBandwidthReceivedEventArgs : EventArgs
    {
        public VpnBandwidthReceivedEventArgs(Bandwidth bandwidth)
        {
            Bandwidth = bandwidth;
        }

        public Bandwidth Bandwidth { get; }
    }
}
