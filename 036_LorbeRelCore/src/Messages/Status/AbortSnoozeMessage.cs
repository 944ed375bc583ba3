using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Status;

/// <summary>
/// Ends a paused connection early; has no payload.
/// </summary>
public sealed record AbortSnoozeMessage : IUiEvent;
