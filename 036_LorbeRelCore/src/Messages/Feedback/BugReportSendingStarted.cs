using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Feedback;

/// <summary>
/// BugReportManager began sending a bug report.
/// </summary>
public sealed record BugReportSendingStarted : IUiEvent;
