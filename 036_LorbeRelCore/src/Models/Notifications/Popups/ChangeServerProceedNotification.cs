namespace LorbeRel.Core.Models.Notifications.Popups
{
    /// <summary>
    /// Event recording the origin of a change-server prompt together with a proceed flag. Both
    /// values are fixed by the constructor.
    /// </summary>
    public sealed class ChangeServerProceedNotification : Event
    {
        public ChangeServerNotificationOrigin Origin { get; }
        public bool Proceed { get; }

        public ChangeServerProceedNotification(ChangeServerNotificationOrigin origin, bool proceed)
        {
            Origin = origin;
            Proceed = proceed;
        }
    }
}
