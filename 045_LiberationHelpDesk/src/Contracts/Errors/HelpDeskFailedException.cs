/*
 * The single error type the help-desk client throws, both for missing mandatory fields and for
 * wrapped transport failures or cancellations.
 */
using System;

namespace Liberation.HelpDesk.Contracts.Errors
{
    public class HelpDeskFailedException : Exception
    {
        public HelpDeskFailedException(string message) : base(message)
        {
        }

        public HelpDeskFailedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
