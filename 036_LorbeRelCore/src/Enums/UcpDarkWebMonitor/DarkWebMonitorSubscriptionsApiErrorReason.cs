/*
 * Subscription API error reasons set to numeric error codes, the same codes as the DarkWebMonitor
 * enum's explicit members; Unknown is 0.
 */
namespace LorbeRel.Core.Enums.UcpDarkWebMonitor;

public enum DarkWebMonitorSubscriptionsApiErrorReason
{
    Unknown = 0,
    Unauthorized = 101301,
    EmailInvalid = 901101,
    ParameterMissing = 902124,
    NoActiveVpn = 902145,
    InvalidParameter = 902146,
    VerificationCodeExpired = 902164,
    VerificationCodeInvalid = 902165,
    SubscriptionsLimitReached = 902166,
    VerificationAttemptsLimitReached = 902167,
    ResourceConflict = 902207
}
