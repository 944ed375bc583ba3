namespace LorbeRel.Core.Models.Notifications.Popups
{
    /// <summary>
    /// Sealed Event carrying one Instantly flag, supplied by the constructor and read-only
    /// afterwards.
    /// </summary>
    public sealed class SpecialOfferProceedPricingNotification : Event
    {
        public bool Instantly { get; }

        public SpecialOfferProceedPricingNotification(bool instantly)
        {
            Instantly = instantly;
        }
    }
}
