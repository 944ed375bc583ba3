/*
 * MediatR notification with a detection state, whose type is aliased from the gRPC contracts, and
 * a file name. There is no constructor, so callers assign both through public setters.
 */
using MediatR;
using LorbeRel.Core.Models.ThreatProtection;
using FileActivityType = gRPCContracts.FileActivityType;

namespace LorbeRel.Core.Models.Notifications.ThreatProtection
{
    public sealed class FileActivityNotification : INotification
    {
        public FileActivityType DetectionState { get; set; }
        public string FileName { get; set; }
    }
}
