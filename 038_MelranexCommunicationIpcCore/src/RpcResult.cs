/*
 * Represents an RPC call outcome as an error code with optional details, and the generic subclass
 * also carries a typed JSON message on success. Constructors are protected, so instances come only
 * from the static factories.
 */
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Core.Abstract;
using Melranex.Communication.Ipc.Core.Utils;

namespace Melranex.Communication.Ipc.Core;

public class RpcResult
{
    /// <summary>
    /// Derived from the code alone, so even a Failure built with NoError reports success.
    /// </summary>
    public bool IsSuccess => ErrorCode == ErrorCode.NoError;
    public ErrorCode ErrorCode { get; }
    public string? ErrorDetails { get; }

    protected RpcResult(ErrorCode errorCode, string? errorDetails)
    {
        ErrorCode = errorCode;
        ErrorDetails = errorDetails;
    }

    public static RpcResult Success() => new(ErrorCode.NoError, null);

    /// <summary>
    /// The details default to the code's GetDescription text.
    /// </summary>
    public static RpcResult Failure(ErrorCode errorCode) => new(errorCode, errorCode.GetDescription());

    public static RpcResult Failure(ErrorCode errorCode, string details) => new(errorCode, details);
}

public class RpcResult<T> : RpcResult where T : JsonMessage
{
    public T? Message { get; }

    protected RpcResult(ErrorCode errorCode, string? errorDetails, T? message) : base(errorCode, errorDetails)
        => Message = message;

    private new static RpcResult<T> Success() => new(ErrorCode.NoError, null, default);

    public static RpcResult<T> Success(T message) => new(ErrorCode.NoError, null, message);

    /// <summary>
    /// Copies the code and details from an untyped result, leaving Message null.
    /// </summary>
    public static RpcResult<T> Failure(RpcResult rpcResult) => new(rpcResult.ErrorCode, rpcResult.ErrorDetails, default);

    public static RpcResult<T> Failure(ErrorCode errorCode) => new(errorCode, errorCode.GetDescription(), default);

    public static RpcResult<T> Failure(ErrorCode errorCode, string details) => new(errorCode, details, default);
}
