/*
 * Event data for a VPN failure. It adds an error category and message to the connection, state and
 * elapsed time carried by the base class.
 */
using System;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Infrastructure.Vpn.WCFService
{
    public sealed class VpnErrorOccuredEventArgs : AbstractVpnEventArgs
    {
        public VpnErrorOccuredEventArgs(VpnErrorType errorType, string errorMessage, VpnConnection connection,
            VpnState vpnState, TimeSpan durationSinceLastStateChange) :
            base(connection, vpnState, durationSinceLastStateChange)
        {
            ErrorType = errorType;
            ErrorMessage = errorMessage;
        }

        public VpnErrorType ErrorType { get; }
        public string ErrorMessage { get; }
    }
}
