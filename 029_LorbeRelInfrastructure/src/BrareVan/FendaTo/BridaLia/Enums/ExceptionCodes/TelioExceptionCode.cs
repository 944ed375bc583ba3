/*
 * Codes for Telio connection failures. The members carry no explicit values, so each is numbered
 * by its position.
 */
namespace BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

public enum TelioExceptionCode
{
    /// <summary>
    /// Inserting or reordering members changes the integer value of every later member, which
    /// matters wherever these codes are stored or compared as numbers.
    /// </summary>
    UNDEFINED,
    ConnectFailedTelioUnknown,
    ConnectFailed1TelioTelioBuilderCannotBeDuplicated,
    ConnectFailed2TelioTelioFailedToRegisterEventCallback,
    ConnectFailed3TelioTelioFailedToStart,
    ConnectFailed3TelioTelioAdapterFailedToConfigure,
    ConnectFailed3TelioUnableToConfigureBypassRoutes,
    ConnectFailed3TelioOpenVpnFailedToGetProbablyRunningService,
    ConnectFailed3TelioFailedToGetOpenVpnInterface,
    ConnectFailed3TelioOpenVpnFailedToStopService,
    ConnectFailed4TelioTelioPreSharedKeyIsInvalid,
    ConnectFailed5TelioTelioPubKeyIsInvalid,
    ConnectFailed6TelioTelioNodeIpv4Invalid,
    ConnectFailed7TelioTelioAllowedIpValueBufferTooSmall,
    ConnectFailed8TelioTelioFailedToAddATelioNode,
    ConnectFailed9TelioTelioFailedToConnectToTelioNode,
    ConnectFailed10TelioMfaVerificationTimeout
}
