/*
 * A MediatR UI event notification whose only payload is an integer referrer id.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection.ReferrersActions
{
    public sealed class WebProtectionReferrersUnblock : IUiEvent, INotification
    {
        public int ReferrerId { get; init; }
    }
}
