using System;

namespace LorbeRel.Core.Models.Vpn
{
    /// <summary>
    /// The service hit an error while connected and reconnects on its own.
    /// </summary>
    public sealed class VpnReconnectOnErrorOccurredEventArgs : EventArgs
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
