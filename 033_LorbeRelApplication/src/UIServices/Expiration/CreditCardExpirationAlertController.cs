namespace LorbeRel.Application.UIServices.Expiration;

/// <summary>
/// The card-expiry alert controller the map and settings screens expose to their views; the
/// contract holds no members.
/// </summary>
public class CreditCardExpirationAlertController : ICreditCardExpirationAlertController
{
}
