using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;

/// <summary>
/// Asks for the dedicated IP server list to be fetched again.
/// </summary>
public sealed class DedicatedIpServerListUpdateRequested : IEvent
{
}
