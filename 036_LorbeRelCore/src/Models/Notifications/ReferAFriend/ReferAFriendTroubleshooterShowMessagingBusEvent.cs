namespace LorbeRel.Core.Models.Notifications.ReferAFriend
{
    /// <summary>
    /// Event carrying a reason string, set by the constructor and read-only afterwards.
    /// </summary>
    public class ReferAFriendTroubleshooterShowMessagingBusEvent : Event
    {
        public ReferAFriendTroubleshooterShowMessagingBusEvent(string reason)
        {
            Reason = reason;   
        }

        public string Reason { get; }
    }
}
