/*
 * Drop-down entry for an issue type that keeps the raw enum value in IssueType, used for
 * reselection, topic mapping and the sent report.
 */
using LorbeRel.Application.Localization.Controls;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Models.HelpDesk;

namespace LorbeRel.Application.ViewModels.BugReport;

public class BugReportIssueTypeListEntry : LocalizableEnumListEntry
{
    public BugReportIssueTypeListEntry(
        ITranslationProvider translationProvider,
        BugReportIssueTypes issueType)
        : base(translationProvider, issueType)
    {
        IssueType = issueType;
    }

    public BugReportIssueTypes IssueType { get; }
}
