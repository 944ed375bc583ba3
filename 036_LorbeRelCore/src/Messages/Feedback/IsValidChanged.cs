using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Feedback;

/// <summary>
/// A feedback screen's IsValid changed; the host re-reads it.
/// </summary>
public sealed record IsValidChanged : IUiEvent;
