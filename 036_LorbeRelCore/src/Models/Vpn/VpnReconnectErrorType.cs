/*
 * Lists reconnect error kinds, and the first three match VpnReconnectErrorTypeProxy's 0 to 2.
 */
namespace LorbeRel.Core.Models.Vpn
{
    public enum VpnReconnectErrorType
    {
        Unknown,
        FailedToSendHandshakeInitiation,
        HandshakeGiveUp,

        // Members the application's callers use
        AuthenticationFailed,
        AuthenticationIssue,
        KeyRotationFailure
    }
}
