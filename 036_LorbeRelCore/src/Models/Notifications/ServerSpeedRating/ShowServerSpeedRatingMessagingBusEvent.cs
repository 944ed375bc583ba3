namespace LorbeRel.Core.Models.Notifications.ServerSpeedRating
{
    /// <summary>
    /// Event carrying a domain string, set in the constructor and read-only afterwards.
    /// </summary>
    public class ShowServerSpeedRatingMessagingBusEvent : Event
    {
        public ShowServerSpeedRatingMessagingBusEvent(string domain)
        {
            Domain = domain;
        }

        public string Domain { get; }
    }
}
