/*
 * A status-change message that also carries a VPN error: its type, message, VPN type, inner error,
 * log and a leak-fix flag. The server, state, duration and connection id are passed to the base
 * class. The error, message, VPN type and inner error are fixed at construction, while Log and
 * LeakFixInProgress can be changed afterwards.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Core.Messages.Connection
{
    [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors")]
    public sealed class VpnManagerErrorOccurred : AbstractVpnConnectionStatusChanged
    {
        /// <summary>
        /// The shorter form records the VPN type as "unknown", with no provider version, an empty
        /// inner error, no log and no leak fix in progress.
        /// </summary>
        public VpnManagerErrorOccurred(VpnErrorType error, string errorMessage, ServerDescription server, VpnState state, TimeSpan vpnConnectionDuration, Guid connectionId)
            : this(error, errorMessage, "unknown", server, state, vpnConnectionDuration, connectionId, null, string.Empty)
        {
        }

        public VpnManagerErrorOccurred(VpnErrorType error, string errorMessage, string vpnType, ServerDescription server,
            VpnState state, TimeSpan vpnConnectionDuration, Guid connectionId, string vpnProviderVersion = null, 
            string innerError = "", string log = null, bool leakFixInProgress = false)
            : base(server, state, vpnConnectionDuration, connectionId, vpnProviderVersion)
        {
            Error = error;
            ErrorMessage = errorMessage;
            VpnType = vpnType;
            InnerError = innerError;
            Log = log;
            LeakFixInProgress = leakFixInProgress;
        }

        public VpnErrorType Error { get; }

        public string ErrorMessage { get; }

        public string InnerError { get; }

        public bool LeakFixInProgress { get; set; }

        public string Log { get; set; }

        public string VpnType { get; }

        /// <summary>
        /// The error came after the connection had been up (it has a connected duration).
        /// </summary>
        public bool WasConnectionEstablished => VpnConnectionDuration > TimeSpan.Zero;
    }
}
