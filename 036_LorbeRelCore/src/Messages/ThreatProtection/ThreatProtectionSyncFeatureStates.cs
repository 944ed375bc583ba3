using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Asks each feature manager to bring its state in line with the service.
    /// </summary>
    public sealed class ThreatProtectionSyncFeatureStates : IEvent, INotification
    {
        public ThreatProtectionSyncFeatureStates(ThreatProtectionFeatureCallerOrigin caller)
        {
            Caller = caller;
        }

        public ThreatProtectionFeatureCallerOrigin Caller { get; }
    }
}
