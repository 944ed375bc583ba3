namespace LorbeRel.Core.Models.Notifications.Other
{
    /// <summary>
    /// Payload-free Event; publishing it alone tells handlers what happened.
    /// </summary>
    public class ApplicationSuccessfulStartupMessagingBusEvent : Event
    {}
}
