namespace LorbeRel.Core.Models.Notifications.Resiliency
{
    /// <summary>
    /// Reports the blacklist reaching its limit.
    /// </summary>
    public class ResiliencyUrlBlacklistLimitReachedNotification : Event
    {
        /// <summary>
        /// Represents the blacklist count at the moment of sending the event
        /// </summary>
        public int BlacklistSize { get; }

        public ResiliencyUrlBlacklistLimitReachedNotification(int blacklistSize)
        {
            BlacklistSize = blacklistSize;
        }
    }
}
