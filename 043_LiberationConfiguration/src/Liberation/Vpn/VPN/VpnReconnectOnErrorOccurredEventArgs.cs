using System;

namespace Liberation.Vpn.VPN
{
    public class VpnReconnectOnErrorOccurredEventArgs : EventArgs
    {
        public VpnReconnectOnErrorOccurredEventArgs(string errorText, VpnReconnectErrorType vpnReconnectErrorType)
        {
            ErrorText = errorText;
            VpnReconnectErrorType = vpnReconnectErrorType;
        }

        public string ErrorText { get; }
        public VpnReconnectErrorType VpnReconnectErrorType { get; }
    }
}
