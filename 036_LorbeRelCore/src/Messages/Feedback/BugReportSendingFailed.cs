using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Feedback;

/// <summary>
/// Published when a bug report could not be sent.
/// </summary>
public sealed record BugReportSendingFailed : IUiEvent;
