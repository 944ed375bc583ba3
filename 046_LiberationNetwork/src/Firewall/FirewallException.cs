/*
 * Exception for firewall failures that carries a message, an optional inner exception and a
 * dictionary of extra details, empty by default and settable only inside the assembly.
 */
using System;
using System.Collections.Generic;

namespace Liberation.Network.Firewall
{
    public class FirewallException : Exception
    {
        public FirewallException(string message)
            : base(message)
        {
        }
        public FirewallException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public IDictionary<string, object> AdditionalContent { get; internal set; } = new Dictionary<string, object>();
    }
}
