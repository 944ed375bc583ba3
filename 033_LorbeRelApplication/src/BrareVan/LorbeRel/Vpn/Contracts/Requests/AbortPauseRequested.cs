using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Vpn.Contracts.Requests;

/// <summary>
/// Asks to abort a paused connection; has no payload.
/// </summary>
public sealed class AbortPauseRequested : IEvent
{
}
