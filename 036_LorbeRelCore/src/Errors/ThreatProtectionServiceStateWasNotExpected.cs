/*
 * An exception with the three standard constructors that reports
 * ThreatProtectionServiceStateWasNotExpected through IKnownException. It derives directly from
 * Exception, so KnownExceptionsMapper's IKnownException arm keeps that kind.
 */
using System;
using LorbeRel.Core.Interfaces.Errors;

namespace LorbeRel.Core.Errors
{
    public class ThreatProtectionServiceStateWasNotExpected : Exception, IKnownException
    {
        public ThreatProtectionServiceStateWasNotExpected()
        {
        }

        public ThreatProtectionServiceStateWasNotExpected(string message)
            : base(message)
        {
        }

        public ThreatProtectionServiceStateWasNotExpected(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public KnownExceptions Type => KnownExceptions.ThreatProtectionServiceStateWasNotExpected;
    }
}
