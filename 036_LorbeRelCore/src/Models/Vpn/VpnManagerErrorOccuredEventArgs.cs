/*
 * Carries the details of a VPN manager error alongside the status fields kept by the base class:
 * server, state, connection duration, connection id and provider version. The shorter constructor
 * forwards to the full one, setting the VPN type to "unknown", leaving the provider version null
 * and the inner error empty.
 */
using System;
using LorbeRel.Core.Interfaces.Servers;

namespace LorbeRel.Core.Models.Vpn
{
    public sealed class VpnManagerErrorOccuredEventArgs : AbstractVpnConnectionStatusChangedArgs
    {
        public VpnManagerErrorOccuredEventArgs(VpnErrorType error, string errorMessage, string vpnType, IServer server,
            VpnState state, TimeSpan vpnConnectionDuration, Guid connectionId, string vpnProviderVersion = null, string innerError = "")
            : base(server, state, vpnConnectionDuration, connectionId, vpnProviderVersion)
        {
            Error = error;
            ErrorMessage = errorMessage;
            VpnType = vpnType;
            InnerError = innerError;
        }

        public VpnManagerErrorOccuredEventArgs(VpnErrorType error, string errorMessage, IServer server, VpnState state,
            TimeSpan vpnConnectionDuration, Guid connectionId)
            : this(error, errorMessage, "unknown", server, state, vpnConnectionDuration, connectionId)
        {
        }

        public string VpnType { get; }

        public VpnErrorType Error { get; }

        public string ErrorMessage { get; }

        /// <summary>
        /// Log and LeakFixInProgress can be set after construction, unlike the other members, which
        /// are fixed by the constructor.
        /// </summary>
        public string Log { get; set; }

        public bool LeakFixInProgress { get; set; }

        public string InnerError { get; }
    }
}
