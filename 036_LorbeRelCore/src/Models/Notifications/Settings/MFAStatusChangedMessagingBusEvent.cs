/*
 * Event that stores the constructor's multifactor authentication status argument in the read-only
 * MFAStatus property.
 */
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Core.Models.Notifications.Settings
{
    public class MFAStatusChangedMessagingBusEvent : Event
    {
        public MFAStatusChangedMessagingBusEvent(MultifactorAuthenticationStatus status)
        {
            MFAStatus = status;
        }

        public MultifactorAuthenticationStatus MFAStatus { get; }
    }
}
