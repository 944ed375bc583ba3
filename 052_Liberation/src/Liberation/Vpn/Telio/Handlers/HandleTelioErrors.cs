/*
 * Turns telio library failures into VpnManagerError values, and turns lists of network-management
 * errors into exceptions. Handle keeps the exception message and the caller's details, and picks
 * the error type from the kind of exception.
 */
using System;
using DraviRel.Telio;
using DraviRel.Telio.Entities.Errors;
using DraviRel.Telio.Results;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.Telio.Handlers
{
    public class HandleTelioErrors : IHandleTelioErrors
    {
        public VpnManagerError Handle(Exception exception, string details)
        {
            return new VpnManagerError(ErrorType(exception), exception.Message, details);
        }

        private static VpnErrorType ErrorType(Exception exception)
        {
            switch (exception)
            {
                // The native library is missing or too old.
                case DllNotFoundException:
                case EntryPointNotFoundException:
                    return VpnErrorType.NotFound;
                // A failed telio call counts as an authentication failure only for an invalid key
                // or bad config result; every other result code counts as a dropped connection.
                case ResultException { ErrorCode: ErrorCode.TelioMethodError } resultException:
                    var code = resultException.ToObject<FailTelioCallError>().GetTelioCode();
                    return code == TelioResult.ResInvalidKey || code == TelioResult.ResBadConfig
                        ? VpnErrorType.AuthenticationFailure
                        : VpnErrorType.UnexpectedlyDroppedConnection;
                default:
                    return VpnErrorType.UnexpectedlyDroppedConnection;
            }
        }
    }

    public class HandleNetworkManagementErrors : IHandleNetworkManagementErrors
    {
        public void Handle(string operation, params ErrorMessage[] errors)
        {
            // A null array, or errors with empty messages, throw nothing. Operation "Set adapter
            // DNS" with message m throws "Set adapter DNS: m" and keeps the error code.
            foreach (var error in errors ?? Array.Empty<ErrorMessage>())
            {
                if (!string.IsNullOrEmpty(error.Message))
                {
                    throw new ResultException(new ErrorMessage($"{operation}: {error.Message}", error.ErrorCode));
                }
            }
        }
    }
}
