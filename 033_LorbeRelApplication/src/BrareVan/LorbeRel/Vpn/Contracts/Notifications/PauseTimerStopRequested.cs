using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

/// <summary>
/// Asks the VPN pause countdown to stop.
/// </summary>
public sealed class PauseTimerStopRequested : IEvent, INotification
{
}
