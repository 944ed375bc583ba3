namespace LorbeRel.Core.Models.Notifications.Popups
{
    /// <summary>
    /// Event carrying the origin of a change-server prompt, set at construction and read-only
    /// afterwards.
    /// </summary>
    public sealed class ChangeServerShownNotification : Event
    {
        public ChangeServerNotificationOrigin Origin { get; }

        public ChangeServerShownNotification(ChangeServerNotificationOrigin origin)
        {
            Origin = origin;
        }
    }
}
