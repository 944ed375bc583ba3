/*
 * Codes for OpenVPN connection failures; UNDEFINED is the first member and so the default value,
 * zero.
 */
namespace BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

public enum OpenVpnExceptionCode
{
    UNDEFINED,
    ConnectFailedOpenVpnUnknown,
    ConnectFailed1OpenVpnDaemonNotRunning,
    ConnectFailed1OpenVpnAuthFailed,
    ConnectFailed1OpenVpnTlsHandshakeFailed,
    ConnectFailed1OpenVpnKeyExchangeFailed,
    ConnectFailed1OpenVpnServerNotFound,
    ConnectFailed1OpenVpnMfaVerificationTimeout,
    ConnectFailed2OpenVpnResolveHostNotFound
}
