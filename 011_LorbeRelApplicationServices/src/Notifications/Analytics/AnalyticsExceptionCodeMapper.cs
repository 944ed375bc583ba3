/*
 * Translates the app's VpnErrorType values into analytics exception codes, with one method for
 * OpenVpn codes and one for Telio codes. Each method is a stateless switch. A listed error yields
 * its own code, and every other value, including errors named for the other technology, yields
 * that method's Unknown code. The two methods are independent, so one VpnErrorType can have a case
 * in both, and OpenVpnMfaVerificationTimeout does.
 */
using BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.Services.Notifications.Analytics;

internal static class AnalyticsExceptionCodeMapper
{
    /// <summary>
    /// Seven errors have codes of their own; for example OpenVpnAuthFailed returns
    /// ConnectFailed1OpenVpnAuthFailed, while any Telio error passed here returns
    /// ConnectFailedOpenVpnUnknown.
    /// </summary>
    public static OpenVpnExceptionCode MapToOpenVpnCode(VpnErrorType error)
    {
        switch (error)
        {
            case VpnErrorType.OpenVpn1DaemonNotRunning:
                return OpenVpnExceptionCode.ConnectFailed1OpenVpnDaemonNotRunning;
            case VpnErrorType.OpenVpnAuthFailed:
                return OpenVpnExceptionCode.ConnectFailed1OpenVpnAuthFailed;
            case VpnErrorType.OpenVpnTlsHandshakeFailed:
                return OpenVpnExceptionCode.ConnectFailed1OpenVpnTlsHandshakeFailed;
            case VpnErrorType.OpenVpnKeyExchangeFailed:
                return OpenVpnExceptionCode.ConnectFailed1OpenVpnKeyExchangeFailed;
            case VpnErrorType.OpenVpnServerNotFound:
                return OpenVpnExceptionCode.ConnectFailed1OpenVpnServerNotFound;
            case VpnErrorType.OpenVpnResolveHostNotFound:
                return OpenVpnExceptionCode.ConnectFailed2OpenVpnResolveHostNotFound;
            case VpnErrorType.OpenVpnMfaVerificationTimeout:
                return OpenVpnExceptionCode.ConnectFailed1OpenVpnMfaVerificationTimeout;
            default:
                return OpenVpnExceptionCode.ConnectFailedOpenVpnUnknown;
        }
    }

    /// <summary>
    /// Fifteen errors map one to one. The numerals inside the target names come from
    /// TelioExceptionCode as they stand, and several targets share the ConnectFailed3 prefix, so
    /// the prefix alone does not tell the source error.
    /// </summary>
    public static TelioExceptionCode MapToTelioCode(VpnErrorType error)
    {
        switch (error)
        {
            case VpnErrorType.TelioTelioBuilderCannotBeDuplicated:
                return TelioExceptionCode.ConnectFailed1TelioTelioBuilderCannotBeDuplicated;
            case VpnErrorType.TelioTelioFailedToRegisterEventCallback:
                return TelioExceptionCode.ConnectFailed2TelioTelioFailedToRegisterEventCallback;
            case VpnErrorType.TelioTelioFailedToStart:
                return TelioExceptionCode.ConnectFailed3TelioTelioFailedToStart;
            case VpnErrorType.TelioTelioPreSharedKeyIsInvalid:
                return TelioExceptionCode.ConnectFailed4TelioTelioPreSharedKeyIsInvalid;
            case VpnErrorType.TelioTelioPubKeyIsInvalid:
                return TelioExceptionCode.ConnectFailed5TelioTelioPubKeyIsInvalid;
            case VpnErrorType.TelioTelioNodeIpv4Invalid:
                return TelioExceptionCode.ConnectFailed6TelioTelioNodeIpv4Invalid;
            case VpnErrorType.TelioTelioAllowedIpValueBufferTooSmall:
                return TelioExceptionCode.ConnectFailed7TelioTelioAllowedIpValueBufferTooSmall;
            case VpnErrorType.TelioTelioFailedToAddATelioNode:
                return TelioExceptionCode.ConnectFailed8TelioTelioFailedToAddATelioNode;
            case VpnErrorType.TelioTelioFailedToConnectToTelioNode:
                return TelioExceptionCode.ConnectFailed9TelioTelioFailedToConnectToTelioNode;
            // The OpenVpn-named MFA timeout error has a case here too, so passing it yields
            // ConnectFailed10TelioMfaVerificationTimeout rather than the Unknown code.
            case VpnErrorType.OpenVpnMfaVerificationTimeout:
                return TelioExceptionCode.ConnectFailed10TelioMfaVerificationTimeout;
            case VpnErrorType.TelioUnableToConfigureBypassRoutes:
                return TelioExceptionCode.ConnectFailed3TelioUnableToConfigureBypassRoutes;
            case VpnErrorType.TelioAdapterFailedToConfigure:
                return TelioExceptionCode.ConnectFailed3TelioTelioAdapterFailedToConfigure;
            case VpnErrorType.TelioOpenVpnFailedToGetProbablyRunningService:
                return TelioExceptionCode.ConnectFailed3TelioOpenVpnFailedToGetProbablyRunningService;
            case VpnErrorType.TelioFailedToGetOpenVpnInterface:
                return TelioExceptionCode.ConnectFailed3TelioFailedToGetOpenVpnInterface;
            case VpnErrorType.TelioOpenVpnFailedToStopService:
                return TelioExceptionCode.ConnectFailed3TelioOpenVpnFailedToStopService;
            // The default also covers any VpnErrorType value without a case, so the method returns
            // a code for every input and never throws.
            default:
                return TelioExceptionCode.ConnectFailedTelioUnknown;
        }
    }
}
