/*
 * A MediatR UI event carrying a whole Referrer, not an id, set only at creation.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Core.Messages.ThreatProtection.ReferrersActions
{
    public sealed class WebProtectionReferrersShowDetails : IUiEvent, INotification
    {
        public Referrer Referrer { get; init; }
    }
}
