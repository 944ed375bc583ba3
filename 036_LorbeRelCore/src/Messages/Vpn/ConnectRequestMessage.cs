using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Vpn;

/// <summary>
/// A UI or jump list request to quick connect.
/// </summary>
public sealed record ConnectRequestMessage : IUiEvent;
