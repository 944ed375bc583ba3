using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;

/// <summary>
/// The list of the user's dedicated servers changed.
/// </summary>
public sealed class DedicatedServerListUpdated : IEvent, IUiEvent
{
}
