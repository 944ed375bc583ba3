using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// The meshnet name-resolution priority setting changed.
/// </summary>
public sealed record MeshnetMagicDnsPriorityChangedMessage : IUiEvent;
