/*
 * Exception for a threat protection synchronize failure. Through IKnownException it exposes a
 * fixed KnownExceptions value, so callers can classify it by Type.
 */
using System;
using LorbeRel.Core.Interfaces.Errors;

namespace LorbeRel.Core.Errors
{
    public class ThreatProtectionSynchronizeException : Exception, IKnownException
    {
        public ThreatProtectionSynchronizeException()
        {
        }

        public ThreatProtectionSynchronizeException(string message) : base(message)
        {
        }
        
        public ThreatProtectionSynchronizeException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// This value is fixed for every instance, whatever message or inner exception it holds.
        /// </summary>
        public KnownExceptions Type => KnownExceptions.ThreatProtectionSynchronizeException;
    }
}
