/*
 * Subscription API error reasons whose explicit members equal numeric error codes, with Unknown at
 * 0.
 */
namespace LorbeRel.Core.Enums.DarkWebMonitor;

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
    ResourceConflict = 902207,

    // Members the application's callers use
    AddressAlreadyExists,
    /// <summary>
    /// Members without values continue after ResourceConflict, so AddressAlreadyExists is 902208,
    /// this one 902209, and UnknownEmail 902217.
    /// </summary>
    ConflictException,
    EmailAlreadyUsedByUser,
    InvalidActionNotAllowed,
    LimitOfUnverifiedSubscriptionsAchieved,
    NotFoundException,
    ServiceNotAvailableInCountry,
    SubscriptionAlreadyVerificated,
    SubscriptionNotFound,
    UnknownEmail
}
