using System;

namespace Melranex.Communication.Ipc.Annotations
{
    /// <summary>
    /// An IPC call failed, on the client or on the server; Code says how.
    /// </summary>
    public class MelranexClientGrpcException : Exception
    {
        public ErrorCode Code { get; }

        public MelranexClientGrpcException(string message) : this(message, ErrorCode.General)
        {
        }

        public MelranexClientGrpcException(string message, ErrorCode code, Exception innerException = null)
            : base(message, innerException)
        {
            Code = code;
        }
    }
}
