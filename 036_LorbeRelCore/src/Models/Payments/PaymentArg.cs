/*
 * Payment outcome flag. None is 0, so an unset value reads as None.
 */
namespace LorbeRel.Core.Models.Payments
{
    public enum PaymentArg
    {
        None,
        Error,
        Success
    }
}
