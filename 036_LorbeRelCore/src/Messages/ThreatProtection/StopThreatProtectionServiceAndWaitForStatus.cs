using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Stops the threat protection service; with ResubscribeMqtt the notification center resubscribes afterwards.
    /// </summary>
    public sealed class StopThreatProtectionServiceAndWaitForStatus : IEvent, INotification
    {
        public StopThreatProtectionServiceAndWaitForStatus(bool resubscribeMqtt)
        {
            ResubscribeMqtt = resubscribeMqtt;
        }

        public bool ResubscribeMqtt { get; }
    }
}
