using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.SecurityScore;

/// <summary>
/// Auto-connect was turned on or off; readers fetch the new state.
/// </summary>
public sealed record AutoConnectFeatureChangedMessage : IUiEvent;
