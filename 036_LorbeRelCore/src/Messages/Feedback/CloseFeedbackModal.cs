using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Feedback;

/// <summary>
/// Asks the feedback (bug report) modal host to close.
/// </summary>
public sealed record CloseFeedbackModal : IUiEvent;
