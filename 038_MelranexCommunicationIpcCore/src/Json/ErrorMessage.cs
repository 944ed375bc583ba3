/*
 * An error reply in JSON: the ErrorCode is written under "code" as its enum name through
 * StringEnumConverter, and free text goes under "details". It has no session token.
 */
using Melranex.Communication.Ipc.Core.Abstract;
using Melranex.Communication.Ipc.Annotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Melranex.Communication.Ipc.Core.Json
{
    public class ErrorMessage : JsonMessage
    {
        /// <summary>
        /// Error code.
        /// </summary>
        [JsonProperty("code")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ErrorCode Code { get; set; }

        /// <summary>
        /// Additional details.
        /// </summary>
        [JsonProperty("details")]
        public string Details { get; set; }
    }
}
