/*
 * Carries bug report input: an optional issue type, a description, flags for diagnostics logs and
 * installed apps, attachments and topic-specific questions.
 */
using System.Collections.Generic;

namespace LorbeRel.Core.Models.HelpDesk;

public class BugReportArgs
{
    public BugReportIssueTypes? IssueType { get; set; }

    public string IssueDescription { get; set; }

    public bool SendDiagnosticsLogs { get; set; }

    public bool IncludeInstalledApps { get; set; }

    /// <summary>
    /// Starts as an empty list, so callers can add items without a null check, while Questions has
    /// no default and starts null.
    /// </summary>
    public List<Attachment> Attachments { get; set; } = new();

    public global::LorbeRel.Application.ViewModels.BugReport.BugDetails.TopicSpecificQuestion[] Questions { get; set; }
}
