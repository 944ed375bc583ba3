/*
 * Holds the error event data in a form the data contract serializer can carry, with the error,
 * connection and state given as proxy types.
 */
using System;
using System.Runtime.Serialization;

namespace LorbeRel.Core.Models.VpnProxy
{
    [DataContract]
    public class VpnErrorOccuredArgsProxy : AbstractVpnArgsProxy
    {
        /// <summary>
        /// The inner error defaults to an empty string, not null.
        /// </summary>
        public VpnErrorOccuredArgsProxy(VpnErrorProxy error, VpnConnectionProxy connection,
            VpnStateProxy state, TimeSpan vpnConnectionDuration, string vpnProviderVersion = null, string innerError = "")
            : base(connection, state, vpnConnectionDuration, vpnProviderVersion)
        {
            Error = error;
            InnerError = innerError;
        }

        /// <summary>
        /// The data contract serializer can still fill this private setter during deserialization.
        /// </summary>
        [DataMember]
        public VpnErrorProxy Error { get; private set; }

        [DataMember]
        public bool LeakFixInProgress { get; set; }

        [DataMember]
        public string Log { get; set; }

        [DataMember]
        public string InnerError { get; set; }
    }
}
