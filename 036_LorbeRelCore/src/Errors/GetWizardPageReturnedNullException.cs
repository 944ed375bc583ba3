using System;

namespace LorbeRel.Core.Errors
{
    /// <summary>
    /// The security score wizard found no page for the step it was asked to show.
    /// </summary>
    public class GetWizardPageReturnedNullException : Exception
    {
        public GetWizardPageReturnedNullException(string message)
            : base(message)
        {
        }
    }
}
