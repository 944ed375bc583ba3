/*
 * Obsolete-marked event recording one boolean, EnableMfa, fixed at construction, for whether the
 * executed MFA action enabled it.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.Settings
{
    [Obsolete("Remove once Google analytics are phased out")]
    public class MfaActionExecutedMessagingBusEvent : Event
    {
        public bool EnableMfa { get; }

        public MfaActionExecutedMessagingBusEvent(bool enableMfa)
        {
            EnableMfa = enableMfa;
        }
    }
}
