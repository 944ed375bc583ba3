/*
 * Event arguments for a reconnect error that carry the error text and its reconnect error type;
 * both come from the constructor but any holder can reassign them.
 */
using System;

namespace LorbeRel.Core.Models.VpnProxy
{
    public sealed class VpnReconnectOnErrorOccurredEventArgsProxy : EventArgs
    {
        public VpnReconnectErrorTypeProxy VpnReconnectErrorType { get; set; }

        public string ErrorText { get; set; }

        public VpnReconnectOnErrorOccurredEventArgsProxy(
            string errorText,
            VpnReconnectErrorTypeProxy vpnReconnectErrorType)
        {
            ErrorText = errorText;
            VpnReconnectErrorType = vpnReconnectErrorType;
        }
    }
}
