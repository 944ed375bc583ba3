/*
 * Payload-free MediatR notification announcing that saving VPN settings failed.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Onboarding
{
    public sealed class VpnSettingsSavingFailed : IEvent, INotification
    {
        public VpnSettingsSavingFailed()
        {
        }
    }
}
