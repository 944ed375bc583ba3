using LorbeRel.Core.Models.Notifications.ServerSpeedRating;

namespace LorbeRel.Core.Models.Notifications.Popups
{
    /// <summary>
    /// Passes only the server name to the connect base, with null for its other three arguments.
    /// </summary>
    public sealed class RateSpeedClosedNotification : BaseConnectEvent
    {
        public RateSpeedClosedNotification(string server) 
            : base(null, server, null, null)
        {}
    }
}
