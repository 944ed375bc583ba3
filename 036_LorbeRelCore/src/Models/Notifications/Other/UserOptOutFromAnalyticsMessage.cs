namespace LorbeRel.Core.Models.Notifications.Other
{
    /// <summary>
    /// Sealed Event carrying one source string, set by the constructor and read-only afterwards.
    /// </summary>
    public sealed class UserOptOutFromAnalyticsMessage : Event
    {
        public string Source { get; }

        public UserOptOutFromAnalyticsMessage(string source)
        {
            Source = source;
        }
    }
}
