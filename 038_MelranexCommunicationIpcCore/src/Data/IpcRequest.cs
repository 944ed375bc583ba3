/*
 * A request message that names a server-side method and carries string headers and a byte payload,
 * serialized through JsonMessage.
 */
using System.Collections.Generic;
using Melranex.Communication.Ipc.Core.Abstract;
using Newtonsoft.Json;

namespace Melranex.Communication.Ipc.Core.Data
{
    /// <summary>
    /// Every property defaults to an empty value rather than null, so a new request serializes an
    /// empty method, an empty headers object and an empty payload.
    /// </summary>
    public class IpcRequest : JsonMessage
    {
        /// <summary>
        /// Gets or sets the command to be executed at the server.
        /// </summary>
        public string Method { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the headers for the data being sent.
        /// </summary>
        public Dictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Gets or sets the payload to be sent along with the command.
        /// </summary>
        public byte[] Payload { get; set; } = System.Array.Empty<byte>();
    }
}
