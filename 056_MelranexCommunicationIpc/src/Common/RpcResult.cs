/*
 * Represents the outcome of an RPC call as an error code plus details, where success means only
 * that the code is ErrorCode.None. The constructors are protected, so callers build results
 * through the static factories. The generic subclass adds a typed JsonMessage payload. Its
 * Failure(RpcResult) overload copies the code and details of a non-generic result, so an error can
 * be passed on under a payload type.
 */
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Data.Abstract;
using Melranex.Communication.Ipc.Utils;

namespace Melranex.Communication.Ipc.Common
{
    public class RpcResult
    {
        public bool IsSuccess
        {
            get
            {
                // Success is derived from ErrorCode rather than stored, so the two can never
                // disagree.
                return ErrorCode == ErrorCode.None;
            }
        }

        /// <summary>
        /// Error code is <see cref="ErrorCode.None"/> if and only if <see cref="IsSuccess"/> is <see langword="true"/>.
        /// </summary>
        public ErrorCode ErrorCode { get; }

        /// <summary>
        /// Details for <see cref="ErrorCode"/>.
        /// </summary>
        public string ErrorDetails { get; }

        protected RpcResult(ErrorCode errorCode, string errorDetails)
        {
            ErrorCode = errorCode;
            ErrorDetails = errorDetails;
        }

        public static RpcResult Success()
        {
            return new RpcResult(ErrorCode.None, null);
        }

        public static RpcResult Failure(ErrorCode errorCode)
        {
            // When no details are given, they are filled from the error code's description.
            return new RpcResult(errorCode, errorCode.GetDescription());
        }

        public static RpcResult Failure(ErrorCode errorCode, string details)
        {
            return new RpcResult(errorCode, details);
        }
    }

    /// <summary>
    /// Represents the result of a RPC pipe request.
    /// </summary>
    public class RpcResult<T> : RpcResult where T : JsonMessage
    {
        /// <summary>
        /// This is null for every result built by a Failure overload.
        /// </summary>
        public T Message { get; }

        protected RpcResult(ErrorCode errorCode, string errorDetails, T message)
            : base(errorCode, errorDetails)
        {
            Message = message;
        }

        private static RpcResult<T> Success()
        {
            // Callable only inside this class, this yields a success whose Message is null.
            return new RpcResult<T>(ErrorCode.None, null, null);
        }

        public static RpcResult<T> Success(T message)
        {
            return new RpcResult<T>(ErrorCode.None, null, message);
        }

        public static RpcResult<T> Failure(RpcResult rpcResult)
        {
            // Only the code and details are carried over, and Message is null. Passing in a
            // successful result therefore gives IsSuccess true with no payload.
            return new RpcResult<T>(rpcResult.ErrorCode, rpcResult.ErrorDetails, null);
        }

        public static RpcResult<T> Failure(ErrorCode errorCode)
        {
            return new RpcResult<T>(errorCode, errorCode.GetDescription(), null);
        }

        public static RpcResult<T> Failure(ErrorCode errorCode, string details)
        {
            return new RpcResult<T>(errorCode, details, null);
        }
    }
}
