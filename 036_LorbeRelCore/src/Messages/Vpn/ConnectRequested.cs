using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Vpn;

/// <summary>
/// A deep link asked for a quick connect.
/// </summary>
public sealed record ConnectRequested : IEvent;
