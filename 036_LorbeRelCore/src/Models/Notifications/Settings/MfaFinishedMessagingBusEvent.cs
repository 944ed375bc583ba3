/*
 * Empty subclass of Event; only its type distinguishes it.
 */
namespace LorbeRel.Core.Models.Notifications.Settings
{
    public class MfaFinishedMessagingBusEvent : Event
    {
    }
}
