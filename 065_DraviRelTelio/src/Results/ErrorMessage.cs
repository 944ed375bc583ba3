/*
 * Pairs a text message with an ErrorCode; Result uses it as its error state.
 */
using DraviRel.Telio.Results;

namespace DraviRel.Telio.Results
{
    /// <summary>
    /// Complex error message. Consist of error code and string message
    /// </summary>
    public struct ErrorMessage
    {
        public string Message;
        public ErrorCode ErrorCode;

        public ErrorMessage(string message, ErrorCode errorCode)
        {
            Message = message;
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Stores the instance serialized to JSON by Newtonsoft.Json rather than its ToString text.
        /// </summary>
        public ErrorMessage(object instance, ErrorCode errorCode)
        {
            Message = instance.ToJson();
            ErrorCode = errorCode;
        }

        public static ErrorMessage Empty => new ErrorMessage("", ErrorCode.None);

        public override string ToString()
        {
            // Formats as code then message, e.g. code DllLoad with message "missing" gives
            // "DllLoad: missing".
            return $"{ErrorCode}: {Message}";
        }
    }
}
