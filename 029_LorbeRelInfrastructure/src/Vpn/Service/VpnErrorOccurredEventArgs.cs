/*
 * Packages a VPN error for event handlers: its type and message, plus the connection, state and
 * time since the last state change, which go to the base class.
 */
using LorbeRel.Core.Models.Vpn;
using System;

namespace LorbeRel.Infrastructure.Vpn.Service
{
    public sealed class VpnErrorOccurredEventArgs : AbstractVpnEventArgs
    {
        public VpnErrorOccurredEventArgs(VpnErrorType errorType, string errorMessage, VpnConnection connection, VpnState vpnState, TimeSpan durationSinceLastStateChange)
            : base(connection, vpnState, durationSinceLastStateChange)
        {
            ErrorType = errorType;
            // Stored as passed, with no null check, so handlers may get a null message.
            ErrorMessage = errorMessage;
        }

        public VpnErrorType ErrorType { get; }

        public string ErrorMessage { get; }
    }
}
