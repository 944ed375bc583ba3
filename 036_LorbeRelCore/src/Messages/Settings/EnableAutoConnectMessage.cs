using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Settings;

/// <summary>
/// Asks the auto-connect settings to switch auto-connect on; has no payload.
/// </summary>
public sealed record EnableAutoConnectMessage : IUiEvent;
