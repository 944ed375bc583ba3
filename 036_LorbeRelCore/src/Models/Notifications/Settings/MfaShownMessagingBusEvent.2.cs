/*
 * Parameterless Event subclass posted on the messaging bus when MFA is shown.
 */
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Models.Notifications.Settings
{
    public class MfaShownMessagingBusEvent : Event
    {
        public MfaShownMessagingBusEvent() { }
    }
}
