namespace LorbeRel.Core.Models.Notifications
{
    /// <summary>
    /// Passes only the server to the connect base, nulling its other arguments.
    /// </summary>
    public sealed class RateSpeedIgnoredNotification : BaseConnectEvent
    {
        public RateSpeedIgnoredNotification(string server)
            : base(null, server, null, null)
        {}
    }
}
