/*
 * Sealed IEvent carrying a MultifactorAuthenticationStatus; the constructor parameter named status
 * fills MfaStatus, which never changes afterwards.
 */
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Core.Models.Notifications.Settings
{
    public sealed class MfaStatusChanged : IEvent
    {
        public MultifactorAuthenticationStatus MfaStatus { get; }

        public MfaStatusChanged(MultifactorAuthenticationStatus status)
        {
            MfaStatus = status;
        }
    }
}
