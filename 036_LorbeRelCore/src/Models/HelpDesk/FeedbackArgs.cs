/*
 * Collects feedback form input: a form type, a name, email, subject and message, diagnostics
 * choices, attachments, filled fields and an optional issue type.
 */
using System.Collections.Generic;
using Liberation.Diagnostics.Core;

namespace LorbeRel.Core.Models.HelpDesk;

public class FeedbackArgs
{
    public FeedbackFormTypes FeedbackType { get; set; }

    public string Name { get; set; }

    public string Email { get; set; }

    public string Subject { get; set; }

    public string Message { get; set; }

    public bool SendDiagnosticsLogs { get; set; }

    public DiagnosticsSettings DiagnosticsSettings { get; set; }

    /// <summary>
    /// Both lists start empty rather than null, while DiagnosticsSettings has no default and starts
    /// null.
    /// </summary>
    public List<Attachment> Attachments { get; set; } = new();

    public List<string> FilledFields { get; set; } = new();

    /// <summary>
    /// Nullable, so a missing issue type can be represented.
    /// </summary>
    public BugReportIssueTypes? BugReportIssueType { get; set; }
}
