namespace LorbeRel.Core.Models.Notifications.Other
{
    /// <summary>
    /// Event carrying an integer source identifier, fixed by the constructor and read-only
    /// afterwards.
    /// </summary>
    public class BreachScannerClearMessagingBusEvent : Event
    {
        public BreachScannerClearMessagingBusEvent(int sourceID)
        {
            SourceID = sourceID;
        }

        public int SourceID { get; }
    }
}
