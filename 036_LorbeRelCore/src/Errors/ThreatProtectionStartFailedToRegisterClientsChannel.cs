/*
 * Exception for a threat protection start that failed to register the clients channel. Through
 * IKnownException it exposes a fixed KnownExceptions value, so code holding only the interface can
 * identify it by Type.
 */
using System;
using LorbeRel.Core.Interfaces.Errors;

namespace LorbeRel.Core.Errors
{
    public class ThreatProtectionStartFailedToRegisterClientsChannel : Exception, IKnownException
    {
        public ThreatProtectionStartFailedToRegisterClientsChannel()
        {
        }

        public ThreatProtectionStartFailedToRegisterClientsChannel(string message) : base(message)
        {
        }
        
        public ThreatProtectionStartFailedToRegisterClientsChannel(string message, Exception innerException) : base(message, innerException)
        {
        }
        
        /// <summary>
        /// Always returns the same enum member, whichever constructor built the instance.
        /// </summary>
        public KnownExceptions Type => KnownExceptions.ThreatProtectionStartFailedToRegisterClientsChannel;
    }
}
