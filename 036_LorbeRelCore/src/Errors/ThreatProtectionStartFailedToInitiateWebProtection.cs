using System;
using System.Collections.Generic;
using LorbeRel.Core.Interfaces.Errors;

namespace LorbeRel.Core.Errors
{
    /// <summary>
    /// Threat Protection started but its web protection did not; may carry diagnostic info for the
    /// report.
    /// </summary>
    public class ThreatProtectionStartFailedToInitiateWebProtection : Exception, IAdditionalInfoException
    {
        public ThreatProtectionStartFailedToInitiateWebProtection(string message, Dictionary<string, object> additionalInfo = null)
            : base(message)
        {
            AdditionalContent = additionalInfo;
        }

        public Dictionary<string, object> AdditionalContent { get; }
    }
}
