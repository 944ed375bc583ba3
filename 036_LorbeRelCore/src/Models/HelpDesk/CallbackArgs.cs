/*
 * Settable data bag recording success, an optional issue type, sharing flags, an image count and
 * the filled fields as one string.
 */
namespace LorbeRel.Core.Models.HelpDesk;

public class CallbackArgs
{
    public bool Success { get; set; }

    public BugReportIssueTypes? BugReportIssueType { get; set; }

    public bool SendDiagnosticsLogs { get; set; }

    public bool IncludeInstalledApps { get; set; }

    public int ImagesCount { get; set; }

    public string FilledFields { get; set; }
}
