using System;

namespace LorbeRel.Core.Errors
{
    /// <summary>
    /// The Firefox-closed demand could not be checked because the Threat Protection server was unreachable.
    /// </summary>
    public class ThreatProtectionStartFailedToCheckFirefoxDemander : Exception
    {
        public ThreatProtectionStartFailedToCheckFirefoxDemander(string message)
            : base(message)
        {
        }
    }
}
