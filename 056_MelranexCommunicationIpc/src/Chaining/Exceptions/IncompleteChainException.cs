using Melranex.Communication.Ipc.Annotations;

using Grpc.Core;


namespace Melranex.Communication.Ipc.Chaining.Exceptions
{
    /// <summary>
    /// An exception that indicates a sad path in the communication flow, signifying that there's potentially
    /// a programming error during the initial setup of the request chain.
    /// </summary>
    public class IncompleteChainException : MelranexClientGrpcException
    {
        /// <summary>
        /// Raised when a node with no successor is asked to forward a request, that is, when the
        /// chain was never terminated.
        /// </summary>
        public IncompleteChainException()
            : base("Interceptor chain incomplete: terminal not specified.", ErrorCode.ChainIncomplete, null)
        {
        }
    }
}
