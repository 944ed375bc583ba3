using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Feedback;

/// <summary>
/// Published after the feedback form was sent.
/// </summary>
public sealed record OpenFeedbackSent : IUiEvent;
