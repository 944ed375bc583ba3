namespace LorbeRel.Core.Models.Notifications.Popups
{
    /// <summary>
    /// Sealed Event carrying a reason string for the failed send, fixed at construction.
    /// </summary>
    public sealed class ExpiredPasswordEmailSendFailNotification : Event
    {
        public string Reason { get; }

        public ExpiredPasswordEmailSendFailNotification(string reason)
        {
            Reason = reason;
        }
    }
}
