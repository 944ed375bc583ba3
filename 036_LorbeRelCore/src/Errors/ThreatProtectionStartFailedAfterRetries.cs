using System;
using System.Collections.Generic;
using LorbeRel.Core.Interfaces.Errors;

namespace LorbeRel.Core.Errors
{
    /// <summary>
    /// Threat Protection did not start after its retries; may carry diagnostic info for the report.
    /// </summary>
    public class ThreatProtectionStartFailedAfterRetries : Exception, IKnownException, IAdditionalInfoException
    {
        public ThreatProtectionStartFailedAfterRetries(string message, Dictionary<string, object> additionalInfo = null)
            : base(message)
        {
            AdditionalContent = additionalInfo;
        }

        public Dictionary<string, object> AdditionalContent { get; }

        public KnownExceptions Type => KnownExceptions.ThreatProtectionStartFailedAfterRetries;
    }
}
