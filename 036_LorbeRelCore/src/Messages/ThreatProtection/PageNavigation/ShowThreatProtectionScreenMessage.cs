/*
 * Carries no data: a MediatR UI event notification recognized by type alone.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection.PageNavigation
{
    public sealed class ShowThreatProtectionScreenMessage : IUiEvent, INotification
    {
    }
}
