using System;

namespace LorbeRel.Core.Errors
{
    /// <summary>
    /// An error had no analytics exception code to map to; reported so the mapping can be filled
    /// in. The original error text, when given, follows the message.
    /// </summary>
    public class AnalyticsErrorCodesMapException : Exception
    {
        public AnalyticsErrorCodesMapException(string message) : base(message) { }

        public AnalyticsErrorCodesMapException(string message, string? errorMessage)
            : base(string.IsNullOrEmpty(errorMessage) ? message : $"{message}: {errorMessage}") { }
    }
}
