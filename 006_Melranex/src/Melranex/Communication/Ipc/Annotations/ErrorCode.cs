/*
 * Numbered result codes for IPC calls. Each code's first member carries a Description attribute.
 * Several names share one value, so Enum.ToString on a shared value may return any of its names,
 * and codes should be compared by value. A lookup of the Description by member name finds nothing
 * on the alias names.
 */
using System.ComponentModel;

namespace Melranex.Communication.Ipc.Annotations
{
    /// <summary>
    /// Result codes of IPC calls. Zero is success under every name the callers use
    /// (Undefined, Success, NoError, None, OK): the interceptors pass on any non-zero code as is.
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// Every alias below is zero, so Success, OK and the others compare equal to Undefined and
        /// to default(ErrorCode).
        /// </summary>
        [Description("No error.")]
        Undefined = 0,
        Success = 0,
        NoError = 0,
        None = 0,
        OK = 0,
        [Description("Unknown error.")]
        Unknown = 1,
        /// <summary>
        /// Aliases refer to an earlier member instead of repeating its number, so they follow that
        /// member if its value changes.
        /// </summary>
        UnknownError = Unknown,
        [Description("General error.")]
        General = 2,
        [Description("Internal error.")]
        InternalError = 3,
        [Description("Not initialized.")]
        NotInitialized = 4,
        Uninitialized = NotInitialized,
        [Description("Not implemented.")]
        NotImplemented = 5,
        [Description("Not connected.")]
        NotConnected = 6,
        [Description("Invalid request.")]
        InvalidRequest = 7,
        [Description("Unauthorized access.")]
        UnauthorizedAccess = 8,
        [Description("Encryption failed.")]
        EncryptionFailed = 9,
        EncryptionFailure = EncryptionFailed,
        [Description("Decryption failed.")]
        DecryptionFailed = 10,
        [Description("Invalid session info.")]
        InvalidSessionInfo = 11,
        [Description("Missing session token.")]
        MissingToken = 12,
        [Description("Invalid session token.")]
        InvalidToken = 13,
        [Description("Protobuf message could not be parsed.")]
        ProtobufParseFailed = 14,
        [Description("Method not found on server.")]
        MethodNotFoundOnServer = 15,
        [Description("No handler for routing.")]
        NoHandleRouting = 16,
        [Description("Interceptor chain incomplete.")]
        ChainIncomplete = 17,
        [Description("gRPC connection not found.")]
        GrpcConnectionNotFound = 18,
        [Description("Unable to connect to pipe.")]
        UnableToConnectToPipe = 19,
        [Description("Remote closed connection.")]
        RemoteClosedConnection = 20,
        [Description("Service unavailable.")]
        Unavailable = 21,
        /// <summary>
        /// Values run from 0 to 22 without gaps. A new member given a number already in use becomes
        /// an alias of that code, not a new code.
        /// </summary>
        [Description("gRPC error.")]
        GrpcError = 22,
    }
}
