namespace LorbeRel.Core.Messages.Expiration;

/// <summary>
/// Undefined is the default value zero.
/// </summary>
public enum CreditCardInfoType
{
    Undefined,
    Expired,
    ServiceExpiresSoon,

    // Members the application's callers use
    CardMissingInfo,
    OverrideInformation
}
