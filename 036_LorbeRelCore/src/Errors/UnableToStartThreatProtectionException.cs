/*
 * An Exception subclass that adds no members, so it can be caught on its own; both constructors
 * only pass their arguments on to Exception.
 */
using System;

namespace LorbeRel.Core.Errors
{
    public class UnableToStartThreatProtectionException : Exception
    {
        public UnableToStartThreatProtectionException(string message) : base(message)
        {
        }

        public UnableToStartThreatProtectionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
