namespace LorbeRel.Core.Models.Notifications
{
    /// <summary>
    /// Passes the optional time value and the server to the connect base, with null for the rest.
    /// </summary>
    public sealed class RateSpeedRatedNotification : BaseConnectEvent
    {
        public RateSpeedRatedNotification(int? timeValue, string server)
            : base(timeValue, server, null, null)
        {}
    }
}
