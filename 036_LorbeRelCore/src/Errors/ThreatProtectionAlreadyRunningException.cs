using System;

namespace LorbeRel.Core.Errors
{
    /// <summary>
    /// Threat Protection was already running at the first prelaunch attempt.
    /// </summary>
    public class ThreatProtectionAlreadyRunningException : Exception
    {
        public ThreatProtectionAlreadyRunningException(string message)
            : base(message)
        {
        }
    }
}
