/*
 * An exception with the usual three constructors whose IKnownException Type is
 * ThreatProtectionStartFailedToInitiateUrlProtection. As a direct Exception subtype, it reaches
 * the mapper's IKnownException arm and keeps that kind.
 */
using System;
using LorbeRel.Core.Interfaces.Errors;

namespace LorbeRel.Core.Errors
{
    public class ThreatProtectionStartFailedToInitiateUrlProtection : Exception, IKnownException
    {
        public ThreatProtectionStartFailedToInitiateUrlProtection()
        {
        }

        public ThreatProtectionStartFailedToInitiateUrlProtection(string message)
            : base(message)
        {
        }

        public ThreatProtectionStartFailedToInitiateUrlProtection(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public KnownExceptions Type => KnownExceptions.ThreatProtectionStartFailedToInitiateUrlProtection;
    }
}
