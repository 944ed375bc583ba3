using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Core.Models.Notifications.ThreatProtection
{
    /// <summary>
    /// The new state of Web Protection.
    /// </summary>
    public sealed class WebProtectionStateChanged : IEvent, INotification
    {
        public ThreatProtectionFeatureState State { get; init; }
    }
}
