/*
 * Same shape as its start counterpart: no members of its own, and its two constructors hand the
 * message and inner exception straight to Exception.
 */
using System;

namespace LorbeRel.Core.Errors
{
    public class UnableToStopThreatProtectionException : Exception
    {
        public UnableToStopThreatProtectionException(string message) : base(message)
        {
        }

        public UnableToStopThreatProtectionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
