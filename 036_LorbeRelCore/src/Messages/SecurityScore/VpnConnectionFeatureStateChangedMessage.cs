using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.SecurityScore;

/// <summary>
/// The VPN connection state that the security score counts changed.
/// </summary>
public sealed record VpnConnectionFeatureStateChangedMessage : IUiEvent;
