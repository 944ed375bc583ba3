using System;

namespace Liberation.Vpn.VPN
{
    public class VpnStateChangedEventArgs : EventArgs
    {
        public VpnStateChangedEventArgs(VpnState state)
        {
            State = state;
        }

        public VpnState State { get; }
    }
}
