using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Turns the handling of the service gRPC channel on or off.
    /// </summary>
    public sealed class ThreatProtectionSetGrpcChannelStatusRequest : IEvent, INotification
    {
        public bool ChannelEnabled { get; init; }
    }
}
