using System;

namespace LorbeRel.Core.Errors
{
    /// <summary>
    /// Threat Protection started but its file protection client did not.
    /// </summary>
    public class ThreatProtectionStartFailedToInitiateFileProtection : Exception
    {
        public ThreatProtectionStartFailedToInitiateFileProtection(string message)
            : base(message)
        {
        }
    }
}
