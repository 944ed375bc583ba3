/*
 * A session message that carries one free-text string under the JSON name "message".
 */
using Newtonsoft.Json;
using Melranex.Communication.Ipc.Data.Abstract;

namespace Melranex.Communication.Ipc.Data.Json
{
    public class BasicIpcMessage : SessionMessage
    {
        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
