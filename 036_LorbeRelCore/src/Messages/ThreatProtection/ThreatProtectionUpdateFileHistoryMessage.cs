/*
 * An empty MediatR UI event notification whose type is the whole message.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    public sealed class ThreatProtectionUpdateFileHistoryMessage : IUiEvent, INotification
    {
    }
}
