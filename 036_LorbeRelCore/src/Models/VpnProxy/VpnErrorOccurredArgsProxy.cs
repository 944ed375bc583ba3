/*
 * Error event arguments that add the error and an inner error text, empty by default, to the base
 * connection, state, duration and optional provider version. Log and LeakFixInProgress can be set
 * after construction.
 */
using System;

namespace LorbeRel.Core.Models.VpnProxy
{
    public class VpnErrorOccurredArgsProxy : AbstractVpnArgsProxy
    {
        public VpnErrorOccurredArgsProxy(VpnErrorProxy error,
            VpnConnectionProxy connection,
            VpnStateProxy state,
            TimeSpan vpnConnectionDuration,
            string vpnProviderVersion = null,
            string innerError = "")
            : base(connection, state, vpnConnectionDuration, vpnProviderVersion)
        {
            Error = error;
            InnerError = innerError;
        }

        public VpnErrorProxy Error { get; private set; }

        public bool LeakFixInProgress { get; set; }

        public string Log { get; set; }

        public string InnerError { get; set; }
    }
}
