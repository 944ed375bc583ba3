/*
 * Exception raised for error replies. One constructor builds its text from an ErrorResponse's
 * code, message and ErrorConstants description. The other takes the text as given.
 */
using System;
using ThreatProtection.Wrapper.Contracts;
using ThreatProtection.Wrapper.Extensions;

namespace ThreatProtection.Wrapper
{
    public sealed class MappingErrorException : Exception
    {
        public MappingErrorException(ErrorResponse error) : base(GetMessage(error))
        {
            // Code and Message are also stored in Data, so handlers can read them without parsing
            // the text. Both error and error.Error must be non-null, or GetMessage throws before
            // this line runs.
            Data.Add("Code", error.Error.Code);
            Data.Add("Message", error.Error.Message);
        }

        public MappingErrorException(string error) : base(error)
        {
        }

        private static string GetMessage(ErrorResponse error) => $"Code: {error.Error.Code}, Message: {error.Error.Message}, Description: {Enums.GetDescription((ErrorConstants)error.Error.Code)}";
    }
}
