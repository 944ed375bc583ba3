/*
 * A response message that carries an ErrorCode, string headers and a byte payload, serialized
 * through JsonMessage.
 */
using System.Collections.Generic;
using Melranex.Communication.Ipc.Core.Abstract;
using Melranex.Communication.Ipc.Annotations;

namespace Melranex.Communication.Ipc.Core.Data
{
    public class IpcResponse : JsonMessage
    {
        /// <summary>
        /// No initializer is set, so a new response holds ErrorCode's zero value until it is
        /// assigned.
        /// </summary>
        public ErrorCode ErrorCode { get; set; }

        /// <summary>
        /// Session headers.
        /// </summary>
        public Dictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// The response payload.
        /// </summary>
        public byte[] Response { get; set; } = System.Array.Empty<byte>();
    }
}
