/*
 * Exception for a failed connection to the threat protection service, with an optional inner
 * cause, which reports a fixed KnownExceptions value through IKnownException.
 */
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Errors;
using System;

namespace LorbeRel.Infrastructure.ThreatProtection.Exceptions
{
    public class ThreatProtectionConnectionToServiceFailedException : Exception, IKnownException
    {
        public ThreatProtectionConnectionToServiceFailedException(string message) : base(message)
        {
        }

        public ThreatProtectionConnectionToServiceFailedException(string message, Exception e) : base(message, e)
        {
        }

        public KnownExceptions Type => KnownExceptions.TpServiceConnectionExceptionExceptionType;
    }
}
