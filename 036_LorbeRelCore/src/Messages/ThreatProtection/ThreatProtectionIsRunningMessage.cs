using LorbeRel.Core.Models;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Current Threat Protection state
    /// </summary>
    public struct ThreatProtectionIsRunningMessage
    {
        /// <summary>
        /// A struct, so a default instance reports not running.
        /// </summary>
        public bool IsRunning { get; set; }
    }
}
