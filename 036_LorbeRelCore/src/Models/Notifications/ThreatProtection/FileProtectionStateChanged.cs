using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Core.Models.Notifications.ThreatProtection
{
    /// <summary>
    /// The new state of File Protection.
    /// </summary>
    public sealed class FileProtectionStateChanged : IEvent, INotification
    {
        public ThreatProtectionFeatureState State { get; init; }
    }
}
