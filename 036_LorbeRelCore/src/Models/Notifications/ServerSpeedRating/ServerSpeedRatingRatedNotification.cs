namespace LorbeRel.Core.Models.Notifications.ServerSpeedRating
{
    /// <summary>
    /// The user rated the connection speed of the given server.
    /// </summary>
    public class ServerSpeedRatingRatedNotification : Event
    {
        public ServerSpeedRatingRatedNotification(int rating, string serverDomain)
        {
            Rating = rating;
            ServerDomain = serverDomain;
        }

        public int Rating { get; }

        public string ServerDomain { get; }
    }
}
