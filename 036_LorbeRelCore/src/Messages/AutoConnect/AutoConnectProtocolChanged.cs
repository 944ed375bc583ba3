using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.AutoConnect;

/// <summary>
/// Published when the auto-connect protocol choice changes; has no payload.
/// </summary>
public sealed record AutoConnectProtocolChanged : IUiEvent;
