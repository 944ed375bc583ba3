/*
 * Carries an error code and its details as JSON. The StringEnumConverter writes the code as the
 * enum member's name rather than as its number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Data.Abstract;

namespace Melranex.Communication.Ipc.Data.Json
{
    public class ErrorMessage : JsonMessage
    {
        [JsonProperty("code")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ErrorCode Code { get; set; }

        [JsonProperty("details")]
        public string Details { get; set; }
    }
}
