namespace LorbeRel.Application.UIServices.Expiration;

/// <summary>
/// Decides when the card-expiry alert shows; the hosting screens expose it to their views as
/// AlertController.
/// </summary>
public interface ICreditCardExpirationAlertController
{
}
