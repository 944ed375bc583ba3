using System;
using System.IO.Pipes;
using Grpc.Core;

namespace Melranex.Communication.UpdateService.Utils
{
    /// <summary>
    /// Tools to be used by IPC Client/Server, or the combination of them.
    /// </summary>
    public static class IpcTools
    {
        /// <summary>
        /// The byte array must be exactly 16 bytes, as the Guid constructor requires; any other
        /// length throws.
        /// </summary>
        public static string EndpointFromSession(byte[] bytes) => EndpointFromSession(new Guid(bytes));
        /// <summary>
        /// Format "N" gives 32 hex digits with no hyphens or braces, so the same session always
        /// maps to the same endpoint name.
        /// </summary>
        public static string EndpointFromSession(Guid guid) => guid.ToString("N");
    }
}
