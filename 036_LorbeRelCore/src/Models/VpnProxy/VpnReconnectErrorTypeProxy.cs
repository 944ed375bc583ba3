/*
 * Lists reconnect error kinds 0 to 2, with the same names and numbers as VpnReconnectErrorType.
 */
namespace LorbeRel.Core.Models.VpnProxy
{
    public enum VpnReconnectErrorTypeProxy
    {
        Unknown,
        FailedToSendHandshakeInitiation,
        HandshakeGiveUp
    }
}
