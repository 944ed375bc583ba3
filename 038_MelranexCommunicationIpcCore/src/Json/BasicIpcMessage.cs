/*
 * A session message with one text field, written to JSON as "message" next to the inherited
 * "token".
 */
using Melranex.Communication.Ipc.Core.Abstract;
using Newtonsoft.Json;

namespace Melranex.Communication.Ipc.Core.Json
{
    public class BasicIpcMessage : SessionMessage
    {
        /// <summary>
        /// Message string.
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
