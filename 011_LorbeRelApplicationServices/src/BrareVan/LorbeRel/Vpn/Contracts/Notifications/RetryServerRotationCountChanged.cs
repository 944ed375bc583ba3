using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

/// <summary>
/// The service moved on to another server while retrying; <see cref="Count"/> servers tried so far.
/// </summary>
public sealed class RetryServerRotationCountChanged : IEvent
{
    public int Count { get; init; }
}
