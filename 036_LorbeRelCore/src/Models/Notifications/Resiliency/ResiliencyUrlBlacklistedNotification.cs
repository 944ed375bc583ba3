namespace LorbeRel.Core.Models.Notifications.Resiliency
{
    /// <summary>
    /// Reports a URL added to the blacklist.
    /// </summary>
    public class ResiliencyUrlBlacklistedNotification : Event
    {
        /// <summary>
        /// Represents the blacklisted url
        /// </summary>
        public string Url { get; }

        /// <summary>
        /// Represents the size of the blacklist after url insertion
        /// </summary>
        public int BlacklistSize { get; }

        /// <summary>
        /// Represents the duration of time window
        /// </summary>
        public int BlacklistDuration { get; }

        public ResiliencyUrlBlacklistedNotification(string url, int blacklistSize, int blacklistDuration = 0)
        {
            Url = url;
            BlacklistSize = blacklistSize;
            BlacklistDuration = blacklistDuration;
        }
    }
}
