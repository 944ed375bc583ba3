/*
 * Message type that carries no data, so receivers can tell it apart only by its type.
 */
namespace LorbeRel.Core.Messages.Payments
{
    public sealed class ShowEmbeddedPaymentCheckoutMessage
    {
        public ShowEmbeddedPaymentCheckoutMessage()
        {
        }
    }
}
