/*
 * Adds a session token, serialized as the JSON property "token", to any JSON message.
 */
using Newtonsoft.Json;
using System;

namespace Melranex.Communication.Ipc.Data.Abstract
{
    public abstract class SessionMessage : JsonMessage
    {
        [JsonProperty("token")]
        public Guid SessionToken { get; set; }
    }
}
