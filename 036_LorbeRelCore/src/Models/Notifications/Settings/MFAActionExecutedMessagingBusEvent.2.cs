namespace LorbeRel.Core.Models.Notifications.Settings
{
    /// <summary>
    /// Event carrying an EnableMFA flag, fixed by the constructor and read-only afterwards.
    /// </summary>
    public class MFAActionExecutedMessagingBusEvent: Event
    {
        public MFAActionExecutedMessagingBusEvent(bool enableMFA)
        {
            EnableMFA = enableMFA;
        }

        public bool EnableMFA { get; }
    }
}
