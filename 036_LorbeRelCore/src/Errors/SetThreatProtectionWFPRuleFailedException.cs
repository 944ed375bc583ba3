using System;

namespace LorbeRel.Core.Errors
{
    /// <summary>
    /// The Threat Protection WFP rule could not be set.
    /// </summary>
    public class SetThreatProtectionWFPRuleFailedException : Exception
    {
        public SetThreatProtectionWFPRuleFailedException(string message)
            : base(message)
        {
        }
    }
}
