using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Core.Models.Notifications.ThreatProtection
{
    /// <summary>
    /// A file activity reported by File Protection: its type and the file's name.
    /// </summary>
    public sealed class FileActivityDetected : IEvent, INotification
    {
        public FileActivityType DetectionState { get; init; }
        public string? FileName { get; init; }
    }
}
