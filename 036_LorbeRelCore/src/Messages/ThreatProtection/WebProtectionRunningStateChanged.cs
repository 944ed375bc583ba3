using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// The new running state of Web Protection, for the UI.
    /// </summary>
    public sealed class WebProtectionRunningStateChanged : IUiEvent, INotification
    {
        public ThreatProtectionFeatureState State { get; init; }
    }
}
