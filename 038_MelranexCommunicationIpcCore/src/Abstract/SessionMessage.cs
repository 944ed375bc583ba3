/*
 * Adds a session token to JSON messages, read and written as a Guid under the property name
 * "token".
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Melranex.Communication.Ipc.Core.Abstract
{
    public abstract class SessionMessage : JsonMessage
    {
        /// <summary>
        /// Gets or sets the session token.
        /// </summary>
        [JsonProperty("token")]
        public Guid SessionToken { get; set; }
    }
}
